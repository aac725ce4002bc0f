/*
 * Holds plain integer world settings with no JSON attributes, so each JSON key matches its field
 * name.
 */
namespace Taiwu.SaveFile
{
    public class F1
    {
        public int _homeTypId;
        public int _ageTime;
        public int _enemyBorn;
        public int _enemySize;
        public int _xxLevel;
        public int _worldResource;
        public int _randomHeir;
        public int _birthWorldId;
    }
}
