/*
 * Read-only view of a GongFa asset row that also derives a school number from the id and names it
 * through a fixed table.
 */
using System.Collections.Generic;
using Taiwu.Assets;

namespace Taiwu.Class
{
  /// <summary>
  /// Assets功法信息
  /// </summary>
  public class GongFaWrapper : TaiwuAssetsWrapper
  {
    public int TypeId => GetInt(61);
    public int Level => GetInt(2);
    /// <summary>
    /// Takes the hundreds and thousands digits of the id modulo 10000; e.g. 20405 gives 405/100 =
    /// 4.
    /// </summary>
    public int SchoolId => Id % 10000 / 100;
    public string SchoolName => GetSchoolName(SchoolId);
    /// <summary>
    /// Ids not in the table get the same text as key 0.
    /// </summary>
    public static string GetSchoolName(int id)
    {
      if (GongFaSchools.ContainsKey(id))
        return GongFaSchools[id];
      else
        return "无门派";
    }
    public GongFaWrapper(int id)
      : base(TaiwuAssets.Names.GongFa, id)
    {

    }

    /// <summary>
    /// Covers keys -1 to 15. It is static, so one table is shared by every instance and by
    /// GetSchoolName.
    /// </summary>
    public static Dictionary<int, string> GongFaSchools { get; private set; } = new Dictionary<int, string>
        {
                {-1,"全部" },
                {1, "少林派" },
                {2, "峨眉派" },
                {3, "百花谷" },
                {4, "武当派" },
                {5, "元山派" },
                {6, "狮相门" },
                {7, "然山派" },
                {8, "璇女派"},
                {9, "铸剑山庄" },
                {10, "空桑派" },
                {11, "金刚宗" },
                {12, "五仙教" },
                {13, "界青门" },
                {14, "伏龙坛" },
                {15, "血犼教" },
                {0, "无门派" },

            };
  }
}
