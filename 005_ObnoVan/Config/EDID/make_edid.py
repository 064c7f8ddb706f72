#!/usr/bin/env python3
# Writes the EDID blocks that EdidViewModel sends (<W>X<H>.bin beside this script), one per resolution
# that EdidView offers: a plain 128-byte EDID 1.3 base block with no extension, made by this project
# (not taken from any display). Preferred detailed timing: the resolution at 60 Hz (VESA DMT for the
# 4:3 and 5:4 ones, CEA-861 for the 16:9 ones); standard timing: the same mode; established: 640x480@60.
# Run: python3 make_edid.py
import os, struct

# W, H, pixel clock (kHz), H front porch/sync/back porch, V front porch/sync/back porch, +hsync, +vsync, aspect (std timing)
MODES = [
    (1024, 768, 65000, 24, 136, 160, 3, 6, 29, False, False, 1),    # DMT, 4:3
    (1280, 720, 74250, 110, 40, 220, 5, 5, 20, True, True, 3),      # CEA VIC 4, 16:9
    (1280, 1024, 108000, 48, 112, 248, 1, 3, 38, True, True, 2),    # DMT, 5:4
    (1920, 1080, 148500, 88, 44, 148, 4, 5, 36, True, True, 3),     # CEA VIC 16, 16:9
]


def chroma():
    # sRGB primaries and D65 white, 10 bits each: low bits in bytes 25-26, high bits in 27-34
    xy = [round(v * 1024) for v in (0.640, 0.330, 0.300, 0.600, 0.150, 0.060, 0.3127, 0.3290)]
    lo = [(xy[i] & 3) << 6 | (xy[i + 1] & 3) << 4 | (xy[i + 2] & 3) << 2 | (xy[i + 3] & 3) for i in (0, 4)]
    return bytes(lo + [v >> 2 for v in xy])


def text(tag, s):
    return bytes([0, 0, 0, tag, 0]) + (s.encode("ascii") + b"\n" + b" " * 13)[:13]


def edid(w, h, clk, hfp, hs, hbp, vfp, vs, vbp, hpos, vpos, aspect):
    hbl, vbl = hfp + hs + hbp, vfp + vs + vbp
    wcm, hcm = 160, round(160 * h / w)
    dtd = struct.pack("<H", clk // 10) + bytes([
        w & 0xFF, hbl & 0xFF, (w >> 8) << 4 | hbl >> 8,
        h & 0xFF, vbl & 0xFF, (h >> 8) << 4 | vbl >> 8,
        hfp & 0xFF, hs & 0xFF, (vfp & 15) << 4 | (vs & 15),
        (hfp >> 8) << 6 | (hs >> 8) << 4 | (vfp >> 4) << 2 | vs >> 4,
        wcm * 10 & 0xFF, hcm * 10 & 0xFF, (wcm * 10 >> 8) << 4 | hcm * 10 >> 8,
        0, 0, 0x18 | vpos << 2 | hpos << 1])
    # range limits: 56-76 Hz, 30-81 kHz, 150 MHz, default GTF
    limits = bytes([0, 0, 0, 0xFD, 0, 56, 76, 30, 81, 15, 0, 0x0A]) + b" " * 6
    block = (b"\x00\xff\xff\xff\xff\xff\xff\x00"
             + struct.pack(">H", (12 << 10) | (5 << 5) | 4)    # manufacturer "LED"
             + struct.pack("<HI", 1, 0) + bytes([1, 24, 1, 3])  # product 1, no serial, week 1 2014, EDID 1.3
             + bytes([0x80, wcm, hcm, 120, 0x0E])               # digital, size in cm, gamma 2.2, RGB sRGB preferred
             + chroma()
             + bytes([0x20, 0, 0])                              # established: 640x480@60
             + bytes([w // 8 - 31, aspect << 6]) + b"\x01\x01" * 7
             + dtd + limits + text(0xFC, "LED %dX%d" % (w, h)) + bytes([0, 0, 0, 0x10]) + bytes(14)
             + b"\x00")
    return block + bytes([-sum(block) & 0xFF])


for m in MODES:
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "%dX%d.bin" % m[:2]), "wb") as f:
        f.write(edid(*m))
