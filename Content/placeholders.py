#!/usr/bin/env python3
"""Writes the blank placeholder content of the game into CC/ as .xnb files (MonoGame DesktopGL):
one plain single-colour picture per texture, at the size the game draws it, and silent sounds.
The two SpriteFonts are built from fonts.mgcb (DejaVu Sans) with dotnet-mgcb."""
import os, struct

HERE = os.path.dirname(os.path.abspath(__file__))
FULL = (1280, 720)

TEXTURES = {
    # name: (width, height, (r, g, b, a))
    'gradient': (32, 32, (0, 0, 0, 255)),
    'cubes': (1800, 918, (150, 150, 150, 255)),
    'HeroTSET': (180, 180, (230, 200, 40, 255)),
    'm/curseurFEE_1': (120, 60, (255, 120, 200, 255)),
    'm/curseurFEE_2': (120, 60, (255, 160, 220, 255)),
    'm/menuPauseBack': (500, 400, (40, 40, 90, 255)),
    'm/menuPauseSave': (300, 60, (90, 90, 160, 255)),
    'm/menuPauseResumeEN': (300, 60, (90, 160, 90, 255)),
    'm/menuPauseQuitEN': (300, 60, (160, 90, 90, 255)),
    'm/menuLoadingEN': FULL + ((20, 20, 20, 255),),
    'm/sky': FULL + ((110, 190, 240, 255),),
    'm/skyRed': FULL + ((200, 70, 50, 255),),
    'm/boiteScore': (150, 60, (250, 240, 200, 255)),
    'm/menuMort': FULL + ((70, 20, 20, 255),),
    'm/menuMortBulldozer': FULL + ((70, 50, 10, 255),),
    'm/MenuTrialOverBird': FULL + ((20, 50, 70, 255),),
    'm/MenuTrialOverBulldozer': FULL + ((50, 40, 20, 255),),
    'm/ButtonA': (100, 100, (60, 180, 60, 255)),
    'm/KB_Tab': (64, 32, (220, 220, 220, 255)),
    'm/KB_Enter': (64, 32, (220, 220, 220, 255)),
    'm/menuPressStartEN': FULL + ((30, 60, 120, 255),),
    'm/menuPrincipal': FULL + ((30, 90, 60, 255),),
    'm/menuPlayEN': (300, 50, (240, 240, 240, 255)),
    'm/menuPurchaseEN': (300, 50, (240, 210, 120, 255)),
    'm/menuRecommendEN': (300, 50, (120, 200, 240, 255)),
    'm/MoreHotGames': (300, 50, (200, 120, 240, 255)),
    'm/MenuCreditsEN': (300, 50, (240, 150, 120, 255)),
    'm/menuQuitEN': (300, 50, (200, 80, 80, 255)),
    'm/menuRecommendToEN': FULL + ((40, 90, 110, 255),),
    'm/menuCreditsBackEN': FULL + ((90, 60, 30, 255),),
    'm/MoreHotGamesVideo': FULL + ((60, 30, 90, 255),),
    'm/menuGalleryButtons': (256, 128, (200, 200, 200, 255)),
    'm/menuLevelSelectBack': (32, 18, (30, 30, 60, 255)),
    'm/menuLevelSelecteurEnabled': (160, 160, (250, 220, 60, 128)),
    'm/menuLevelSelecteurDisabled': (160, 160, (120, 120, 120, 128)),
}
TEXTURES.update({'m/menuLevelG%d' % i: (160, 160, (60 + 20 * i, 120, 200, 255)) for i in range(1, 10)})

SOUNDS = ['MusicMain', 'MusicBird', 'MusicBulldozer', 'MusicLevelComplete', 'MenuMove', 'MenuClick',
          'Die', 'LandOnGround', 'CheckPoint', 'LevelComplete_Yeah', 'LevelComplete_Scary', 'JetPack', 'Run',
          'ZoneGasInfini', 'CheckPointMissile', 'CheckPointMissileExplosion', 'EnnMissileActivate',
          'EnnMissileCollision', 'EnnLaserTrigger', 'EnnMissileFly', 'EnnLaserAlarm', 'EnnLaserNoise', 'EnnScie']


def xnb_string(s):
    b = s.encode()
    assert len(b) < 128
    return bytes([len(b)]) + b


def xnb(reader, payload):
    body = bytes([1]) + xnb_string(reader) + struct.pack('<i', 0) + bytes([0]) + bytes([1]) + payload
    return b'XNBd' + bytes([5, 0]) + struct.pack('<I', 10 + len(body)) + body


def write(name, data):
    path = os.path.join(HERE, 'CC', name + '.xnb')
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'wb') as f:
        f.write(data)


for name, (w, h, rgba) in TEXTURES.items():
    pixels = bytes(rgba) * (w * h)
    write(name, xnb('Microsoft.Xna.Framework.Content.Texture2DReader',
                    struct.pack('<iIII', 0, w, h, 1) + struct.pack('<I', len(pixels)) + pixels))

RATE = 22050
for name in SOUNDS:
    samples = bytes(2 * RATE // 10)  # 0.1 s of silence, 16-bit mono
    fmt = struct.pack('<HHIIHHH', 1, 1, RATE, RATE * 2, 2, 16, 0)
    write('Sons/' + name, xnb('Microsoft.Xna.Framework.Content.SoundEffectReader',
                              struct.pack('<I', len(fmt)) + fmt + struct.pack('<I', len(samples)) + samples +
                              struct.pack('<iii', 0, len(samples) // 2, 100)))
