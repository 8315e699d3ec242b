/*
 * Collects, for one frequency group, which existing groups and notices affect it and with what
 * outcome, plus each notice's largest recorded excess; Result97B fills these, and the constructor
 * starts every collection empty.
 */
using System.Collections.Generic;

namespace EPFD_Static
{
  public class AffFreq : Freq
  {
    public Dictionary<int, Outcome97B> ExiGroupsAffecting;
    public Dictionary<int, Outcome97B> ExiNoticesAffecting;
    /// <summary>
    /// the maximum excess [e.g. 6dB] for each notice 
    /// </summary>
    public Dictionary<int, double> ExiNoticesMaxExcess;

    public List<int> LinkedOrbits;


    public AffFreq()
    {
      ExiGroupsAffecting = new Dictionary<int, Outcome97B>();
      ExiNoticesAffecting = new Dictionary<int, Outcome97B>();
      ExiNoticesMaxExcess = new Dictionary<int, double>();
      LinkedOrbits = new List<int>();
    }
  }
}
