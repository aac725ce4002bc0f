/*
 * Read-only view of a BaseSkill row: a kind of skill or martial art, which GongFaWrapper.TypeId
 * names.
 */
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class BaseSkillWrapper : TaiwuAssetsWrapper
  {
    public BaseSkillWrapper(int id)
      : base(TaiwuAssets.Names.BaseSkill, id)
    {
    }
  }
}
