/*
 * Lets the user browse the full martial-art list and the current character's learned list, both
 * narrowed by the selected type and school. It also teaches or removes entries through Mod. The
 * two CollectionViewSources come from the control's XAML resources and share one filter, so a
 * change of type selection refreshes both. Learning builds a new GongFaReal for each selected
 * entry, either at fixed values when MaxedLevel is set or through ResetBookRead(0). The learn
 * command is enabled only once Global.Inst.IsSFLoaded is true.
 */
namespace TaiwuZD
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Taiwu;
    using Taiwu.Assets;
    using Taiwu.Class;

    /// <summary>
    /// 角色功法视图
    /// </summary>
    public partial class ActorGongFa : UserControl
    {
        /// <summary>
        /// 总功法列表视图
        /// </summary>
        public static CollectionViewSource TotalGongFaSource { get; set; }

        /// <summary>
        /// 已学习功法列表视图
        /// </summary>
        public static CollectionViewSource OwnedGongFaSource { get; set; }

        public static RoutedCommand ForgetGongFaCommand { get; set; } = new RoutedCommand();

        public static RoutedCommand LearnGongFaCommand { get; set; } = new RoutedCommand();

        /// <summary>
        /// 是否全部学满
        /// </summary>
        public static readonly DependencyProperty MaxedLevelProperty =
            DependencyProperty.Register("MaxedLevel", typeof(bool), typeof(ActorGongFa), new PropertyMetadata(false));

        /// <summary>
        /// When true, newly learned entries are created at proficiency 100, degree 10 and reverse 0
        /// instead of being reset; it defaults to false.
        /// </summary>
        public bool MaxedLevel
        {
            get { return (bool)GetValue(MaxedLevelProperty); }
            set { SetValue(MaxedLevelProperty, value); }
        }

        public ActorGongFa()
        {
            this.InitializeComponent();

            // Both sources are static and are reassigned here, so the most recently constructed
            // control owns them; the as-cast yields null if a resource is not a
            // CollectionViewSource.
            TotalGongFaSource = this.FindResource("TotalGongFaSource") as CollectionViewSource;
            OwnedGongFaSource = this.FindResource("OwnedGongFaSource") as CollectionViewSource;

            TotalGongFaSource.Filter += TotalGongFaSource_Filter;
            // The owned list reuses the same filter, so it is narrowed by type and school exactly
            // like the full list.
            OwnedGongFaSource.Filter += TotalGongFaSource_Filter;
            Global.Inst.PropertyChanged += Inst_PropertyChanged;
        }

        private void TotalGongFaSource_Filter(object sender, FilterEventArgs e)
        {
            BaseSkillWrapper skill = lvGongFaType.SelectedItem as BaseSkillWrapper;
            // With no type selected the handler returns without touching e.Accepted, which
            // defaults to true, so every item is shown.
            if (skill == null) return;
            int type = skill.Id;
            // A cleared school selection counts as -1, every school.
            int schoolid = lvMenPai.SelectedItem is KeyValuePair<int, string> school ? school.Key : -1;
            GongFaWrapper gf = e.Item as GongFaWrapper;
            // An item passes only when its TypeId equals the selected type and, unless the school
            // key is -1, its SchoolId equals the selected school; for example, type 3 with school
            // -1 accepts every type-3 item.
            if (type != gf.TypeId) e.Accepted = false;
            else if (schoolid != -1 && schoolid != gf.SchoolId) e.Accepted = false;
            else e.Accepted = true;
        }

        private void lvGongFaType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Filters run again only on Refresh, so a selection change must trigger it on both
            // views.
            TotalGongFaSource?.View?.Refresh();
            OwnedGongFaSource?.View?.Refresh();
        }

        private void Inst_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsAssetsLoaded")
            {
                // BeginInvoke queues the assignment on the control's dispatcher thread, which owns
                // the CollectionViewSource.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TotalGongFaSource.Source = GameAssets.GongFas;
                }));
            }
        }

        /// <summary>
        /// Forget功法命令
        /// </summary>
        private void ForgetGongFaCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.lvGongFaOwned?.SelectedItem != null;
        }

        /// <summary>
        /// Forget功法命令实现
        /// </summary>
        private void ForgetGongFaCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // ToArray copies the selection first, so the loop does not enumerate SelectedItems if
            // Mod.Forget changes the list they are bound to.
            foreach (GongFaReal gf in this.lvGongFaOwned.SelectedItems.Cast<GongFaReal>().ToArray())
            {
                Mod.Forget(TaiwuData.Current.CurrentActor, gf);
            }
        }

        /// <summary>
        /// 学习功法命令
        /// </summary>
        private void LearnGongFaCommand_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Global.Inst.IsSFLoaded && this.lvGongFaGallery?.SelectedItem != null;

        }

        /// <summary>
        /// 学习功法命令实现
        /// </summary>
        private void LearnGongFaCommand_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (this.lvGongFaGallery.SelectedIndex == -1) return;
            foreach (GongFaWrapper gf in this.lvGongFaGallery.SelectedItems)
            {
                // Entries whose Id the character already owns are skipped, so learning never adds
                // a second copy of an art.
                if (TaiwuData.Current.CurrentActor.OwnedGongFas.Any(x => x.Id == gf.Id))
                {
                    continue;
                }

                GongFaReal gfReal = new GongFaReal(gf.Id, null, null);
                if (MaxedLevel)
                {
                    gfReal.Proficiency = 100;
                    gfReal.Degree = 10;
                    gfReal.Reverse = 0;
                }
                else gfReal.ResetBookRead(0);
                Mod.Learn(TaiwuData.Current.CurrentActor, gfReal);
            }
            // Clearing the selection also disables the learn command until the user selects again.
            this.lvGongFaGallery.SelectedItems.Clear();
        }
    }
}
