/*
 * The face parts that FaceImageSourceConverter cuts out; each number is the part index of
 * GameAssets.FaceCache and of the face sheets' file names.
 */
namespace TaiwuZD
{
    public enum SearchType
    {
        Hair = 0,
        Eyes = 1,
        Eyebrow = 2,
        Nose = 3,
        Mouth = 4,
        Beard = 5,
        Whisker = 6,
        Pupil = 7,
        Ear = 8,
        Brow = 9
    }
}
