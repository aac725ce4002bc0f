/*
 * A skill that the main actor knows: the Skill row, with the save's own learn-data array and ten
 * book pages, or new ones where none are given.
 */
using Taiwu.Assets;

namespace Taiwu.Class
{
  public class SkillReal : TaiwuAssetsWrapper
  {
    public int[] LearnData { get; private set; }
    public int[] BooksReaded { get; private set; }

    public SkillReal(int id, int[] learnData, int[] bookPages)
      : base(TaiwuAssets.Names.Skill, id)
    {
      LearnData = learnData ?? new int[2];
      BooksReaded = bookPages ?? new int[10];
    }
  }
}
