// MaskUtils example: reads the PFD mask named on the command line and prints a few
// interpolated values across its latitude rows.
using System;
using System.Linq;

var mask = MaskUtils.MaskUtils.ReadPFDMaskFile(args.Length > 0 ? args[0] : "sample_pfd_mask.xml");
var head = mask.XML.pfd_mask;
Console.WriteLine($"Mask {mask.maskID} ({mask.type}), {head.low_freq_mhz}-{head.high_freq_mhz} MHz, ref. bandwidth {mask.refBW} kHz");
var b = head.by_a[0].by_b.Select(r => r.b).ToList();
var c = head.by_a[0].by_b[0].pfd.Select(p => p.c).ToList();
double bMid = (b.First() + b.Last()) / 2, cMid = (c.First() + c.Last()) / 2;
foreach (var row in head.by_a)
    Console.WriteLine($"lat {row.a,6}: {head.b_name}={bMid} {head.c_name}={cMid} -> PFD {mask.GetPFD(row.a, bMid, cMid):F2} dB(W/m2)");
var (cutOff, lowest) = mask.FindCutOffLatitude();
Console.WriteLine($"Lowest level {lowest} dB(W/m2) over latitudes " + string.Join(", ", cutOff.Select(t => $"[{t.Item1}, {t.Item2}]")));
