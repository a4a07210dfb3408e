using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

/// <summary>
/// Static math and random helpers. One lazily created Random serves all the random calls.
/// </summary>
public class MathH
{
    //Remarque : Cet ordre est un ordre trigo... Fonctionne avec le gestionnaire de coll 

    //Principe : converti une valeur en rad dans l'intervale [0,2PI]
    public static float radTo02PIRange(float rad)
    {
        // For a negative angle, adds the fewest whole turns that make it non-negative: -1 becomes
        // about 5.283, and -2π becomes 0.
        if (rad >= 0) return rad % (MathH.PI * 2);

        //Sinon on trouve celui de l'autre coté et on l'ajoute
        float j = (float)Math.Ceiling(-(rad) / (MathH.PI * 2));
        return (rad + (j * MathH.PI * 2));
    }//fin radTo02PIRange

    //Principale ou format 5f est dans l'intervale 1 à 10 ? L'ordre des valeurs importe peu
    public static bool isInRange(float min,float max,float value)
    {
        // Both ends are inclusive, and the bounds may come in either order.
        if (min < max) return (value >= min && value <= max);
        else return (value >= max && value <= min);
    }

    //Converti une valeur située dans un interval dans une autre interval. Exemple ; valeur 2 de l'interval 0 à 10 en valeur dans l'interval 0 à 100
    public static float transpose(float min1,float max1,float min2,float max2,float value1)
    {
        float int1 = max1 - min1;
        float int2 = max2 - min2;
        // A zero-width source range returns min2 instead of dividing by zero. Values outside the
        // source range extrapolate rather than clamp.
        if (int1 == 0) return min2;//Problème de division par 0
        float pourcentage = (value1 - min1) / int1;
        return min2 + (int2 * pourcentage);
    }

    //Si rad2 est plus grand que rad1, que c'est la différence depuis rad1... sinon c'est depuis rad2
    public static float radDifference(float rad1,float rad2)
    {
        while (rad2 < rad1) rad2 += (MathH.PI * 2);
        while (rad2 > rad1 + (MathH.PI * 2)) rad2 -= (MathH.PI * 2);

        //Différence prend la plus petite différence possible.
        float diff = (rad2 - rad1) % (MathH.PI * 2);
        // rad2 is first brought into [rad1, rad1 + 2π]. The result is the shorter way round, in
        // [0, π]: rad1 0.1 and rad2 6.2 give about 0.183.
        if (diff > MathH.PI) return ((MathH.PI * 2) - diff);
        else return diff;
    }//fin radDifference

    //Si en dès des rad min et max, retourne le rad lui-même... sinon retourne le plus proche entre rad min et max
    public static float clampRad(float rad, float minRad, float maxRad)
    {
        rad = MathH.radTo02PIRange(rad);
        minRad = MathH.radTo02PIRange(minRad);
        maxRad = MathH.radTo02PIRange(maxRad);

        // A range that wraps past 0, like 5.5..0.5, is tested as 5.5..6.78. rad is also lifted a
        // turn when that keeps it under the top.
        if (maxRad < minRad)
        {
            maxRad += MathH.PI * 2;
            if (maxRad > MathH.PI * 2 && rad + (MathH.PI * 2) < maxRad) rad += MathH.PI * 2;
        }

        if (rad >= minRad && rad <= maxRad) return rad;
        // Outside the range the nearer bound wins, and ties go to maxRad.
        if (MathH.radDifference(rad, minRad) < MathH.radDifference(rad, maxRad)) return minRad;
        return MathH.radTo02PIRange(maxRad);
    }//fin clampRad

    public static Vector2 DirectionVector(float angle)
    {
        return (new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)));
    }

    /// <summary>
    /// Shared scratch vector, so calls must not overlap.
    /// </summary>
    private static Vector2 vecTravail = new Vector2(0, 0);
    //Bon... converti un vecteur en angle la dedans
    public static float DistanceToRadiant(float pDx, float pDy)
    {
        vecTravail.X = pDx;
        vecTravail.Y = pDy;

        if (vecTravail.Length() <= 0) return 0;

        vecTravail.Normalize();
        // Normalize can leave a component a hair past ±1, which would make Asin or Acos return
        // NaN. The clamps keep it in range.
        if (vecTravail.X > 1) vecTravail.X = 1;
        if (vecTravail.Y > 1) vecTravail.Y = 1;
        if (vecTravail.X < -1) vecTravail.X = -1;
        if (vecTravail.Y < -1) vecTravail.Y = -1;

        //Alright, now we calculate the rad
        float retour = 0;
        // Picks the formula by quadrant and returns an angle in [0, 2π). (0, -1) gives 1.5π and
        // (-1, 0) gives π. A zero vector returns 0.
        if (pDx >= 0 && pDy >= 0) retour = (float)Math.Asin(vecTravail.Y);
        else if (pDy >= 0) retour = (float)(Math.PI / 2 + (float)Math.Asin(-vecTravail.X));
        else if (pDx < 0) retour = (float)Math.PI + (float)Math.Acos(-vecTravail.X);
        else retour = (float)(Math.PI * 1.5 + (float)Math.Acos(-vecTravail.Y));
        return retour;
    }

    //Convergence, à partir du rad actuel, avec un rayon possible, jusqu'à celui souhaité... Valeurs retournées dans l'interval car on utilise radTo02PIRange
    public static float ConvergeToRad(float currentRad, float wantedRad, float maxRadStep)
    {
        currentRad = radTo02PIRange(currentRad);
        wantedRad = radTo02PIRange(wantedRad);

        //Situation spéciale une
        if (Math.Abs(wantedRad - currentRad) > Math.PI)
        {
            // When the two angles are more than π apart, the current angle moves a full turn so
            // that the step goes the short way round.
            if (currentRad < Math.PI) currentRad += (float)(Math.PI * 2);
            else currentRad -= (float)(Math.PI * 2);
        }

        // After that shift the result can fall outside [0, 2π]. Current 0.1, wanted 6.2 and step
        // 0.05 give 6.333.
        if (wantedRad - currentRad > maxRadStep) return currentRad + maxRadStep;
        else if (currentRad - wantedRad > maxRadStep) return currentRad - maxRadStep;
        else return wantedRad;
    }//fin ConvergeToRad

    public static float PI = (float)Math.PI;

    //Pour clamp une valeur entre deux valeurs
    public static float clamp(float value, float minValue, float maxValue)
    {
        if (value < minValue) return minValue;
        if (value > maxValue) return maxValue;
        return value;
    }

    public static int clamp(int value, int minValue, int maxValue)
    {
        if (value < minValue) return minValue;
        if (value > maxValue) return maxValue;
        return value;
    }
	
    //Converti deux points en vector2 contenant le point d'intersection... 
    public static Vector2 IntersectionPoint(Vector2 v1Start, Vector2 v1End, Vector2 v2Start, Vector2 v2End)
    {
        //These two lines must intersect
        double a = ((v2End.X - v2Start.X) * (v1Start.Y - v2Start.Y) - (v2End.Y - v2Start.Y) * (v1Start.X - v2Start.X)) / ((v2End.Y - v2Start.Y) * (v1End.X - v1Start.X) - (v2End.X - v2Start.X) * (v1End.Y - v1Start.Y));
        // Parallel segments divide by zero here. The resulting infinity or NaN fails the [0, 1]
        // tests below.
        double b = ((v1End.X - v1Start.X) * (v1Start.Y - v2Start.Y) - (v1End.Y - v1Start.Y) * (v1Start.X - v2Start.X)) / ((v2End.Y - v2Start.Y) * (v1End.X - v1Start.X) - (v2End.X - v2Start.X) * (v1End.Y - v1Start.Y));

        if (a >= 0 && a <= 1 && b >= 0 && b <= 1)
        {
            double x = v1Start.X + a * (v1End.X - v1Start.X);
            double y = v1Start.Y + a * (v1End.Y - v1Start.Y);
            return new Vector2((float)x, (float)y);
        }
        // Vector2.Zero means no crossing, which cannot be told apart from a crossing at the
        // origin.
        return new Vector2();
    }


    //Your method modified to return part of segment A that crosses segment B
    public static Vector2 Intersects(Vector2 v1Start, Vector2 v1End, Vector2 v2Start, Vector2 v2End)
    {
        // Uses the same convention, returning Vector2.Zero when there is no hit. Collinear
        // segments that overlap return an endpoint lying in the overlap.
        double dn = (v1Start.Y - v2Start.Y) * (v2End.X - v2Start.X) - (v1Start.X - v2Start.X) * (v2End.Y - v2Start.Y);
        double d = (v1End.X - v1Start.X) * (v2End.Y - v2Start.Y) - (v1End.Y - v1Start.Y) * (v2End.X - v2Start.X);


        // If d is zero, there is no intersection
        if (d == 0)
        {
            // This part handles case for dn and d == 0.  I found the case when
            // the two lines are on the same line too.
            // The case for dn and d == 0 and two segments are on the same line.
            if (dn == 0)
            {
                // if the line segments extremes
                if (IsInSegmentBox(v1Start, v2Start, v2End))
                {
                    return v1Start;
                }
                else if (IsInSegmentBox(v2Start, v1Start, v1End))
                {
                    return v2Start;
                }
                else if (IsInSegmentBox(v2End, v1Start, v1End))
                {
                    return v2End;
                }
                else
                {
                    return Vector2.Zero;
                }
            }
            else
                return Vector2.Zero;
        }

        // Note, ua and ub have the same denominator.
        double ua = dn / d;
        if (ua < 0 || ua > 1)// The intersection along the segment is outside of (>1) or behind (<0) segment 1
            return Vector2.Zero;

        double dn2 = (v1Start.Y - v2Start.Y) * (v1End.X - v1Start.X) - (v1Start.X - v2Start.X) * (v1End.Y - v1Start.Y);
        double ub = dn2 / d;
        if (ub < 0 || ub > 1)// The intersection along the segment is outside of (>1) or behind (<0) segment 2
            return Vector2.Zero;

        return new Vector2((float)(v1Start.X + ua * (v1End.X - v1Start.X)), (float)(v1Start.Y + ua * (v1End.Y - v1Start.Y)));
    }//fin Intersects

    //Point dans la boîte d'un segment, dans les deux sens : sert aux segments sur la même ligne
    static bool IsInSegmentBox(Vector2 point, Vector2 segStart, Vector2 segEnd)
    {
        // A bounding-box test. It equals an on-segment test only for points already on the
        // segment's line.
        return point.X >= Math.Min(segStart.X, segEnd.X) && point.X <= Math.Max(segStart.X, segEnd.X)
            && point.Y >= Math.Min(segStart.Y, segEnd.Y) && point.Y <= Math.Max(segStart.Y, segEnd.Y);
    }

    //Converti deux vector2 en intersection boolean
    public static bool Intersects_bool(Vector2 v1Start, Vector2 v1End, Vector2 v2Start, Vector2 v2End)
    {
        // Endpoints count, so segments that merely touch return true.
        double dn = (v1Start.Y - v2Start.Y) * (v2End.X - v2Start.X) - (v1Start.X - v2Start.X) * (v2End.Y - v2Start.Y);
        double d = (v1End.X - v1Start.X) * (v2End.Y - v2Start.Y) - (v1End.Y - v1Start.Y) * (v2End.X - v2Start.X);


        // If d is zero, there is no intersection
        if (d == 0)
        {
            // This part handles case for dn and d == 0.  I found the case when
            // the two lines are on the same line too.
            // The case for dn and d == 0 and two segments are on the same line.
            if (dn == 0)
            {
                // if the line segments extremes
                if (IsInSegmentBox(v1Start, v2Start, v2End))
                {
                    return true;
                }
                else if (IsInSegmentBox(v2Start, v1Start, v1End) || IsInSegmentBox(v2End, v1Start, v1End))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }

        // Note, ua and ub have the same denominator.
        double ua = dn / d;
        if (ua < 0 || ua > 1)// The intersection along the segment is outside of (>1) or behind (<0) segment 1
            return false;

        double dn2 = (v1Start.Y - v2Start.Y) * (v1End.X - v1Start.X) - (v1Start.X - v2Start.X) * (v1End.Y - v1Start.Y);
        double ub = dn2 / d;
        if (ub < 0 || ub > 1)// The intersection along the segment is outside of (>1) or behind (<0) segment 2
            return false;
        return true;
    }//fin Intersects_bool

    //Intersect d'une ligne sur un certain rectangle.
    public static bool IntersectsLineToRectangle_bool(RectangleF rect, Vector2 lineStart, Vector2 lineEnd)
    {
        Vector2 topLeft = new Vector2(rect.Left, rect.Top);
        Vector2 topRight = new Vector2(rect.Right, rect.Top);
        Vector2 bottomRight = new Vector2(rect.Right, rect.Bottom);
        Vector2 bottomLeft = new Vector2(rect.Left, rect.Bottom);

        // Tests only the four edges, so a segment lying wholly inside the rectangle returns false.
        return (
            Intersects_bool(topLeft, topRight, lineStart, lineEnd) ||
            Intersects_bool(topRight, bottomRight, lineStart, lineEnd) ||
            Intersects_bool(bottomRight, bottomLeft, lineStart, lineEnd) ||
            Intersects_bool(bottomLeft, topLeft, lineStart, lineEnd));
    }



    //Random
    static private Random m_random = null;
    public static int RandomInt(int min, int max)
    {
        if (m_random == null) m_random = new Random();
        // Next excludes its upper bound, so max + 1 makes max reachable. min must not exceed max,
        // and max must be below int.MaxValue, or Next throws.
        return MathH.clamp(m_random.Next(min, max + 1), min, max);
    }

    public static float RandomFloat(float min, float max)
    {
        if (m_random == null) m_random = new Random();
        // Maps NextDouble's [0, 1) linearly onto min..max. min may be the larger bound.
        return MathH.transpose(0, 1, min, max, (float)m_random.NextDouble());
    }

    public static bool RandomBool(float trueProbability)
    {
        if (m_random == null) m_random = new Random();
        // Resolution is 1/10000. A probability of 1 or more always gives true, and 0 or less
        // always gives false.
        return m_random.Next(0, 10000) < trueProbability * 10000;
    }
    //Fin random

    //Sert à déterminer si un cercle entre en collision avec un rectangle
    public static bool CircleRectangleCollide(Vector2 center, float radius, RectangleF rectangle)
    {
        //Nous devons calculer le point du rectangle le plus près du centre
        float pointX = center.X;
        if (pointX < rectangle.Left) pointX = rectangle.Left;
        if (pointX > rectangle.Right) pointX = rectangle.Right;
        float pointY = center.Y;
        if (pointY < rectangle.Top) pointY = rectangle.Top;
        if (pointY > rectangle.Bottom) pointY = rectangle.Bottom;

        //Le point plus près étant maintenant déterminé, nous devons comparer celui avec le rayon... Alors on vérifie s'il passe en dedans
        Vector2 travail = new Vector2(center.X - pointX, center.Y - pointY);
        float travailDistance = travail.Length();
        // The comparison is strict, so a circle that only touches the rectangle, or has radius 0,
        // does not collide. Expects Left <= Right and Top <= Bottom.
        if (travailDistance < radius) return true;
        return false;
    }

    public static bool CircleLineCollide(Vector2 center, float radius, Vector2 lineStart, Vector2 lineEnd)
    {
        // Distance of Line
        Vector2 diff = center - lineStart;
        Vector2 diffLine = lineEnd - lineStart;

        // Works in squared lengths to avoid square roots. A zero-length segment always returns
        // false.
        float lineLength = diffLine.LengthSquared();

        if (lineLength <= 0.0f)
            return false;

        float t = Vector2.Dot(diff, diffLine);

        float interpolationAmount = t / lineLength;

        if (interpolationAmount < 0)
            interpolationAmount = 0;

        if (interpolationAmount > 1)
            interpolationAmount = 1;

        Vector2 clampedPoint = lineStart + (interpolationAmount * diffLine);

        Vector2 d = center - clampedPoint;

        float distance = d.LengthSquared();

        float radiusSquared = radius * radius;

        // Unlike CircleRectangleCollide, touching counts here.
        if (distance <= radiusSquared)
        {
            return true;
        }

        return false;
    }//fin CircleLineCollide


    public static float lowest(float v1, float v2)
    {
        // On a tie, or when v1 is NaN, v2 is returned.
        if (v1 < v2) return v1;
        return v2;
    }

    public static float highest(float v1, float v2)
    {
        if (v1 > v2) return v1;
        return v2;
    }
}
