using System;
using System.Collections.Generic;
using System.Linq;

namespace EPFD_Static
{
  public class AffAdm : IEquatable<AffAdm>
  {
    public int GrpID { get; set; }
    public AdmOrg Adm { get; set; }
    public Outcome97B Outcome { get; set; }

    public override bool Equals(object obj)
    {
      return Equals(obj as AffAdm);
    }

    /// <summary>
    /// Outcome is part of equality, so one group and administration can appear once per outcome.
    /// </summary>
    public bool Equals(AffAdm other)
    {
      return other != null && GrpID == other.GrpID && EqualityComparer<AdmOrg>.Default.Equals(Adm, other.Adm) && Outcome == other.Outcome;
    }

    public override int GetHashCode()
    {
      var hashCode = 811455091;
      hashCode = hashCode * -1521134295 + GrpID.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<AdmOrg>.Default.GetHashCode(Adm);
      hashCode = hashCode * -1521134295 + Outcome.GetHashCode();
      return hashCode;
    }

    public static bool operator ==(AffAdm left, AffAdm right)
    {
      return EqualityComparer<AffAdm>.Default.Equals(left, right);
    }

    public static bool operator !=(AffAdm left, AffAdm right)
    {
      return !(left == right);
    }
  }

  public class AffNet : IEquatable<AffNet>
  {
    public int GrpID { get; set; }
    public int AffNtcID { get; set; }
    public Outcome97B Outcome { get; set; }

    public override bool Equals(object obj)
    {
      return Equals(obj as AffNet);
    }

    public bool Equals(AffNet other)
    {
      return other != null && GrpID == other.GrpID && AffNtcID == other.AffNtcID && Outcome == other.Outcome;
    }

    public override int GetHashCode()
    {
      var hashCode = -1535570422;
      hashCode = hashCode * -1521134295 + GrpID.GetHashCode();
      hashCode = hashCode * -1521134295 + AffNtcID.GetHashCode();
      hashCode = hashCode * -1521134295 + Outcome.GetHashCode();
      return hashCode;
    }

    public static bool operator ==(AffNet left, AffNet right)
    {
      return EqualityComparer<AffNet>.Default.Equals(left, right);
    }

    public static bool operator !=(AffNet left, AffNet right)
    {
      return !(left == right);
    }
  }

  public class Result97B
  {
    public List<LES> AllLES;
    public List<AffFreq> FOReqs;
    public List<AffAdm> AffAdms;
    public List<int> NoOverlapGroups;
    public List<AffNet> AffNets;

    private HashSet<int> lesAdded;

    public Result97B()
    {
      AllLES = new List<LES>();
      FOReqs = new List<AffFreq>();
      AffAdms = new List<AffAdm>();
      AffNets = new List<AffNet>();
      NoOverlapGroups = new List<int>();
      lesAdded = new HashSet<int>();
    }

    public void AddAffected(
      AffFreq freq, int ExiGrpID, int ExiNtcID, AdmOrg ExiAdmOrg, Outcome97B outcome)
    {
      // Only the first outcome reported for a group is kept. Repeat calls for that group are
      // ignored, notice included, and a notice already listed keeps its outcome.
      if (!freq.ExiGroupsAffecting.ContainsKey(ExiGrpID))
      {
        // new LES group is found to affect an FXS Freq. Add it.
        freq.ExiGroupsAffecting.Add(ExiGrpID, outcome);
        if (!freq.ExiNoticesAffecting.ContainsKey(ExiNtcID))
          freq.ExiNoticesAffecting.Add(ExiNtcID, outcome);
        // Marks the notice as overlapping so RemoveNoFreqOverlap keeps it in AllLES.
        lesAdded.Add(ExiNtcID);
      }
    }

    /// <summary>
    /// Removes LES from AllLES that didn't had frequency overlap
    /// This function should be called after all frequency
    /// clashes are found (by scanning all FXS freq)
    /// </summary>
    internal void RemoveNoFreqOverlap()
    {
      // Call only after every AddAffected. Notices never passed to AddAffected are dropped from
      // AllLES.
      var ntcs = AllLES.Select(r => r.NoticeID).ToList().Except(lesAdded);
      foreach (var ntc in ntcs)
        AllLES.RemoveAll(r => r.NoticeID == ntc);
    }

    /// <summary>
    /// Adds a new affected freq group to the affecting freqs List
    /// and removes it from the no overlap freqs list (if any)
    /// </summary>
    /// <param name="freq"></param>
    internal void AddReqs(AffFreq freq)
    {
      FOReqs.Add(freq);
      if (NoOverlapGroups.Contains(freq.GrpID))
        NoOverlapGroups.Remove(freq.GrpID);
    }

    internal void AddNoOverlap(AffFreq freq)
    {
      NoOverlapGroups.Add(freq.GrpID);
    }

    internal void AddS1714(double freq_min, double freq_max, int exiGrpID, int exiNtcID, double excess)
    {
      // Once a freq group (FxS) is identified to Exceed S1714, it must stay until the end
      var o = excess > 0 ? Outcome97B.S1714Exceeded : Outcome97B.S1714Notexceeded;
      // Strict bounds: bands that only touch, e.g. 10.7–12.75 and 12.75–13.25, do not overlap.
      var FXSs =  FOReqs.Where(r => r.FreqMin < freq_max && r.FreqMax > freq_min);
      // Only updates groups and notices already recorded by AddAffected; nothing new is added
      // here. An excess of exactly 0 counts as passed.
      foreach (var FXS in FXSs)
      {
        // Add affecting group to the AffGroups List
        if (FXS.ExiGroupsAffecting.ContainsKey(exiGrpID))
          // Already processed and Exceeded S1714?
          if (FXS.ExiGroupsAffecting[exiGrpID] != Outcome97B.S1714Exceeded)
            FXS.ExiGroupsAffecting[exiGrpID] = o;

        // Add affecting notice to the AffGroups List
        if (FXS.ExiNoticesAffecting.ContainsKey(exiNtcID))
        {
          // S1714Exceeded is final; a later passing result never downgrades it.
          if (FXS.ExiNoticesAffecting[exiNtcID] != Outcome97B.S1714Exceeded)
            FXS.ExiNoticesAffecting[exiNtcID] = o;
          // record the maximum excess
          if (!FXS.ExiNoticesMaxExcess.TryGetValue(exiNtcID, out var maxExcess) || excess > maxExcess)
            FXS.ExiNoticesMaxExcess[exiNtcID] = excess;
        }
      }
    }

    /// <summary>
    /// The administration of an affecting notice, looked up among the notices examined.
    /// </summary>
    protected virtual AdmOrg AdmOrgOf(int ntcId)
    {
      return AllLES.First(r => r.NoticeID == ntcId).AdmOrg;
    }

    /// <summary>
    /// 1. This function will finalise the results of the study
    /// affected groups, affected administrations and affected notices
    /// 2. AllLES past this point holds affected notices only
    /// </summary>
    public void FinalReview()
    {
      foreach (var FXs in FOReqs)
      {
        // for each affecting notice
        foreach (var ntc in FXs.ExiNoticesAffecting)
        {
          // Fetch the corresponding admin for the notice
          var adm = AdmOrgOf(ntc.Key);

          // Add affecting group/net
          if (ntc.Value == Outcome97B.S1714Exceeded || ntc.Value == Outcome97B.Overlap)
          {
            var netAffected = new AffNet() {GrpID = FXs.GrpID, AffNtcID = ntc.Key, Outcome = ntc.Value};
            // Contains compares by value, including the outcome, so the same group and notice with
            // another outcome is a separate entry.
            if (!AffNets.Contains(netAffected))
              AffNets.Add(netAffected);

            var admAffected = new AffAdm() {GrpID = FXs.GrpID, Adm = adm, Outcome = ntc.Value};
            if (!AffAdms.Contains(admAffected))
              AffAdms.Add(admAffected);
          }
        }
      }

      
      // loop through fixed groups that have no overlap
      foreach (var grp in FOReqs.Select(r=>r.GrpID).Distinct().ToList())
      {
        // Every FOReqs group ends with at least one AffAdms entry, a "NULL" placeholder marked
        // Overlap if none. The next loop therefore takes every FOReqs group off NoOverlapGroups.
        if (!AffAdms.Any(r => r.GrpID == grp))
          AffAdms.Add(new AffAdm {GrpID = grp, Adm = new AdmOrg("NULL", ""), Outcome = Outcome97B.Overlap});
      }

      // Remove groups that have admin from non overlap groups List
      foreach (var gr in AffAdms.Select(r => r.GrpID))
        NoOverlapGroups.Remove(gr);
    }

    
  }
}
