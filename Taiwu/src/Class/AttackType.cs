/*
 * Exposes one attack-type entry, selected by id, from the AttackTyp asset table.
 */
namespace Taiwu.Class
{
    using Taiwu.Assets;

    public class AttackType : TaiwuAssetsWrapper
    {
        public AttackType(int id) : base(TaiwuAssets.Names.AttackTyp, id)
        {
        }
    }
}
