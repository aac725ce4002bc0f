/*
 * Holds one link in an actor's relationship network as built by Actor.Socials: the record id, the
 * relation key, the other actor's id and the owning actor.
 */
namespace Taiwu.Class
{
    /// <summary>
    /// 关系网记录
    /// </summary>
    public class ActorSocialRecord : BindableBase
    {
        public int RecordId { get; set; }

        public int RelationId { get; set; }

        public int ActorId { get; set; }

        public Actor ThisActor { get; set; }

        #region 绑定字段
        bool _IsClosed;

        /// <summary>
        /// 一线牵
        /// </summary>
        public bool IsClosed
        {
            get => _IsClosed;
            set
            {
                // Setting true calls DisConnect after the change notification, even when the value
                // was already true.
                SetProperty(ref _IsClosed, value);
                if (value)
                    DisConnect();
            }
        }
        #endregion

        #region 方法

        private void DisConnect()
        {

        }
        #endregion
    }

}
