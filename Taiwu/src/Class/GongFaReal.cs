/*
 * A martial art that an actor knows: the GongFa row, with the save's own learn-data array
 * (proficiency, degree, reverse) and ten book pages. Edits go straight into those arrays, so they
 * land in the save that handed them in; a null array is replaced by a new one.
 */
namespace Taiwu.Class
{
  public class GongFaReal : GongFaWrapper
  {
    public int[] LearnData { get; private set; }
    public int[] BooksReaded { get; private set; }

    /// <summary>
    /// 熟练度
    /// </summary>
    public int Proficiency
    {
      get => LearnData[0];
      set { LearnData[0] = value; Raise(); }
    }
    /// <summary>
    /// 心法层数
    /// </summary>
    public int Degree
    {
      get => LearnData[1];
      set { LearnData[1] = value; Raise(); }
    }
    /// <summary>
    /// 逆练
    /// </summary>
    public int Reverse
    {
      get => LearnData[2];
      set { LearnData[2] = value; Raise(); }
    }

    public GongFaReal(int id, int[] learnData, int[] bookPages)
      : base(id)
    {
      LearnData = learnData ?? new int[3];
      BooksReaded = bookPages ?? new int[10];
    }

    /// <summary>
    /// Sets every one of the ten pages to value.
    /// </summary>
    public void ResetBookRead(int value)
    {
      for (int i = 0; i < BooksReaded.Length; i++)
        BooksReaded[i] = value;
      Raise(nameof(BooksReaded));
    }
  }
}
