using System.Collections.Generic;
using System.Linq;

namespace EPFD_Static
{
  /// <summary>
  /// Results of a 9.7A examination: the rules of Result97B, where the affected notices are the
  /// non-GSO networks in AllNgso.
  /// </summary>
  public class Result97A : Result97B
  {
    public List<Ngso> AllNgso = new List<Ngso>();

    protected override AdmOrg AdmOrgOf(int ntcId)
    {
      return AllNgso.First(r => r.NoticeID == ntcId).AdmOrg;
    }
  }
}
