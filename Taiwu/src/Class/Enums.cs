/*
 * The small enumerations and marker interfaces of the model: when an actor's growth comes (field
 * 551 and 651 of Actor), the group and colour of a trait's stars (ActorFeature.FeatureStars), and
 * the interfaces that Goods carries.
 */
namespace Taiwu.Class
{
  /// <summary>
  /// 成长属性: 早熟, 均衡, 晚成
  /// </summary>
  public enum ChengShuXing
  {
    Early = 1,
    Balanced = 2,
    Late = 3
  }

  public enum FeatureStarType
  {
    Attack,
    Defend,
    Wisdom
  }

  public enum FeatureStarColor
  {
    Blue,
    Red,
    White
  }

  public interface ITaiwu
  {
  }

  public interface IGoods : ITaiwu
  {
  }
}
