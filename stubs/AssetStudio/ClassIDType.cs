/*
 * A small replacement for the AssetStudio library, written for Taiwu: the class id of the objects
 * that Taiwu reads and the build target that changes a TextAsset's layout.
 */
namespace AssetStudio
{
    public enum ClassIDType
    {
        TextAsset = 49
    }

    public enum BuildTarget
    {
        NoTarget = -2
    }
}
