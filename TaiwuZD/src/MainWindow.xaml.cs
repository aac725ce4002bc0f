/*
 * The main window's handlers. Loading asks for sharedassets0.assets in the game's data folder,
 * reads the tables (TaiwuAssets.Init, then GameAssets.Load) and gives the views their catalogues.
 * Opening asks for a file of the save folder and opens it (TaiwuData.Open). Picking an actor makes
 * it current (Mod.SetCurrentActor) and shows it in the three views; saving writes the save
 * (Mod.Save).
 */
namespace TaiwuZD
{
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Microsoft.Win32;
    using Taiwu;
    using Taiwu.Assets;
    using Taiwu.Class;
    using Taiwu.SaveFile;

    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }

        private void btnLoadAssets_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Title = "选择游戏数据文件夹中的 sharedassets0.assets", Filter = "sharedassets0.assets|sharedassets0.assets" };
            if (dialog.ShowDialog(this) != true) return;
            TaiwuAssets.Init(Path.GetDirectoryName(dialog.FileName));
            if (!TaiwuAssets.IsAvaliable)
            {
                MessageBox.Show(this, "无法读取游戏数据");
                return;
            }
            GameAssets.Load();

            // The type lists get their selection before the filtered sources get their items,
            // since the filters read the selected type.
            var kinds = GameAssets.TwItemTypes.TypesData[0].Keys.ToArray();
            ctrlBag.lvItemType.ItemsSource = kinds;
            ctrlBag.lvItemInBagType.ItemsSource = kinds;
            ctrlBag.lvItemType.SelectedIndex = 0;
            ctrlBag.lvItemInBagType.SelectedIndex = 0;
            ctrlBag.ItemTemplateSource.Source = GameAssets.Items;
            ((CollectionViewSource)ctrlBag.FindResource("ItemPowerSource")).Source = GameAssets.ItemPowers;
            ctrlGongFa.lvGongFaType.ItemsSource = GameAssets.GongFaTypes;

            btnLoadAssets.IsEnabled = false;
            Global.Inst.IsAssetsLoaded = true;
        }

        private void btnOpenSave_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Title = "选择存档文件夹中的存档文件", Filter = "存档|" + string.Join(";", SF.FileNames) };
            if (dialog.ShowDialog(this) != true) return;
            var folder = Path.GetDirectoryName(dialog.FileName);
            var data = TaiwuData.Open(folder);
            // Only a folder whose Date_0.tw was read has a main actor; any other leaves no save open.
            var loaded = data.MajorActor != null;
            Global.Inst.StorageFilePath = loaded ? folder : null;
            Global.Inst.IsSFLoaded = loaded;
            lbActors.ItemsSource = loaded ? data.AllActors : null;
            if (!loaded)
            {
                MessageBox.Show(this, "无法读取存档");
                return;
            }
            Logger.ActorName = data.MajorActor.Name;
            lbActors.SelectedItem = data.MajorActor;
        }

        private void lbActors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(lbActors.SelectedItem is Actor actor)) return;
            Mod.SetCurrentActor(actor);
            tabActor.DataContext = actor;
            ctrlBag.OwnedItemsSource.Source = actor.OwnedItems;
            ActorGongFa.OwnedGongFaSource.Source = actor.OwnedGongFas;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Mod.Save();
            MessageBox.Show(this, "存档已保存");
        }
    }
}
