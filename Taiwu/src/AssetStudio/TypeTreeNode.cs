/*
 * Holds one type tree node's type name, field name, byte size, index, array flag, version, meta
 * flag and level.
 */
namespace AssetStudio
{
    public class TypeTreeNode
    {
        #region Fields

        public string m_Type;
        public string m_Name;
        public int m_ByteSize;
        public int m_Index;
        public int m_IsArray;
        public int m_Version;
        public int m_MetaFlag;
        public int m_Level;
        #endregion
    }
}
