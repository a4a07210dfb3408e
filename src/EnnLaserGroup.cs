/*
 * Coordinates up to nine enemy lasers as one timed event with a shared alarm sound. Lasers are
 * placed into fixed slots with AddLaser, and StartLaserEvent activates them and starts the alarm
 * once. gererCollision, called repeatedly, reports hero hits, advances the event's frame counter,
 * explodes each laser when its editor-defined timing is reached, and fades the alarm out after all
 * have exploded. Reset returns the group and its lasers to the pre-event state and replaces the
 * alarm instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

public class EnnLaserGroup
{
    int levelNum;
    int groupNum;
    public EnnLaser[] ennLaser;

    public bool IsNull;

    bool laserEventStarted;
    bool laserEventFinished;
    int laserEventFrameNum;

    SoundEffectInstance seiAlarm;

    public EnnLaserGroup(int levelNum, int groupNum)
    {
        this.levelNum = levelNum;
        this.groupNum = groupNum;

        // Nine fixed slots indexed 0-8; empty slots stay null and every loop checks for null
        // before using a slot.
        ennLaser = new EnnLaser[9];
        for (int i = 0; i < 9; i++)
        {
            ennLaser[i] = null;
        }

        seiAlarm = XNAGame.GameInst.AudioManager.GetEnnLaserAlarmSEI();
    }

    public void StopSound()
    {
        Reset();
    }

    public void Reset()
    {
        laserEventStarted = false;
        laserEventFinished = false;
        laserEventFrameNum = 0;
        for (int i = 0; i < 9; i++)
        {
            if (ennLaser[i] != null)
            {
                ennLaser[i].Reset();
            }
        }
        // The alarm is stopped, disposed and replaced by a freshly fetched instance, so the next
        // event does not reuse the instance whose volume was faded down; any exception from
        // Dispose is swallowed.
        if (seiAlarm.State == SoundState.Playing)
        {
            seiAlarm.Stop();
        }
        try
        {
            seiAlarm.Dispose();
        }
        catch { };
        
        seiAlarm = XNAGame.GameInst.AudioManager.GetEnnLaserAlarmSEI();

    }

    public void StartLaserEvent()
    {
        // laserEventStarted guards this method, so repeated calls neither reactivate lasers nor
        // restart the alarm until Reset clears the flag.
        if (!laserEventStarted)
        {
            laserEventStarted = true;
            for (int i = 0; i < 9; i++)
            {
                if (ennLaser[i] != null)
                {
                    ennLaser[i].Active = true;
                }
            }
            seiAlarm.Play();
        }
    }

    public void AddLaser(int idx, Texture2D pCubeTexture, Vector3 position, float rotation, Vector2 blockPosition,
                                            Vector2 travelDirection, CubeInfo[,,] matrix)
    {
        IsNull = false;

        // Replacing an occupied slot unloads the previous laser first.
        if (ennLaser[idx] != null)
        {
            ennLaser[idx].Unload();
        }

        ennLaser[idx] = new EnnLaser(pCubeTexture, position, rotation, blockPosition, travelDirection, matrix);
        ennLaser[idx].parentGroup = this;
    }

    public bool gererCollision(HeroManager hero, RectangleF heroRect)
    {
        bool retVal = false;

        // There is no early exit: every laser's own collision handling runs on each call, even
        // after one has reported a hit.
        for (int i = 0; i < 9; i++)
        {
            if (ennLaser[i] != null && ennLaser[i].gererCollision(hero, heroRect))
            {
                retVal = true;
            }
        }

        if (laserEventStarted && !laserEventFinished)
        {
            bool allEnnLasersExploded = true;

            // laserEventFrameNum counts calls since the event started, and LaserTimings[level,
            // group, slot] is compared against it; for example, a timing of 90 explodes that slot
            // on the 90th call.
            laserEventFrameNum++;
            for (int i = 0; i < 9; i++)
            {
                if (ennLaser[i] != null && !ennLaser[i].Exploded)
                {
                    if (laserEventFrameNum >= XNAGame.GameInst.editorData.LaserTimings[levelNum, groupNum, i])
                    {
                        ennLaser[i].Explode();
                    }
                    else
                    {
                        allEnnLasersExploded = false;
                    }
                }
            }
            // A laser exploding in this pass does not clear the flag, so the event can finish on
            // the same call as the last explosion; a group with no lasers finishes on the first
            // call.
            if (allEnnLasersExploded)
            {
                laserEventFinished = true;
            }
        }

        if (laserEventFinished)
        {
            if (seiAlarm.State == SoundState.Playing)
            {
                // Volume drops by 0.0075 per call, so starting from 1.0 it takes about 134 calls
                // to reach Stop.
                float newVolume = seiAlarm.Volume - 0.0075f;
                if (newVolume > 0)
                {
                    seiAlarm.Volume = newVolume;
                }
                else
                {
                    seiAlarm.Stop();
                }
            }
        }

        return retVal;
    }

    public void Draw(GraphicsDevice device, BasicEffect cubeEffect, Matrix view, Matrix projection)
    {
        for (int i = 0; i < 9; i++)
        {
            if (ennLaser[i] != null)
            {
                ennLaser[i].Draw(device, cubeEffect, view, projection);
            }
        }
    }
}
