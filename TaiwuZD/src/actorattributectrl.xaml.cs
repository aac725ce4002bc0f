/*
 * Handles editing of the chosen character's raw attributes and appearance parts, and moving that
 * character onto the main one. Picking a row in any of its key/value list views copies the key and
 * value into tbKey and tbValue, and the set button writes them back through the actor's SetValue.
 * Two command handlers take a "Part.Field" string parameter and step the matching appearance field
 * up or down by one. Every edit acts on whatever TaiwuData.Current.CurrentActor is at the moment of
 * the click.
 */
namespace TaiwuZD
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Taiwu;
    using Taiwu.Assets;
    using Taiwu.Class;

    /// <summary>
    /// ActorAttributeCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ActorAttributeCtrl : UserControl
    {
        public static RoutedCommand IncreaseCommand = new RoutedCommand();

        public static RoutedCommand DecreaseCommand = new RoutedCommand();

        public ActorAttributeCtrl()
        {
            this.InitializeComponent();
        }

        private void btnMoveRole_Click(object sender, RoutedEventArgs e)
        {
            // Moving a character onto itself is skipped; == compares the two actor references
            // unless their type overloads the operator.
            if (TaiwuData.Current.CurrentActor == TaiwuData.Current.MajorActor)
            {
                return;
            }
            // Mod.MoveActor receives the current actor first and the main actor second.
            Mod.MoveActor(TaiwuData.Current.CurrentActor, TaiwuData.Current.MajorActor);
        }

        private void btnSetValue_Click(object sender, RoutedEventArgs e)
        {
            // tbKey must hold an integer, else nothing is written; tbValue's text is passed as the
            // value, with null as the third argument.
            if (int.TryParse(tbKey.Text, out int key))
                TaiwuData.Current.CurrentActor.SetValue(key, tbValue.Text, null);
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Several list views can share this handler through routed selection events; e.Source
            // picks the one that raised the event, and a source that is not a ListView, or one whose
            // selection was cleared (as when the actor changes), leaves the boxes unchanged.
            ListView sourceListView = e.Source as ListView;
            if (sourceListView?.SelectedItem != null)
            {
                // Each row is a KeyValuePair<int, string>; the key fills tbKey and the value fills
                // tbValue, ready for btnSetValue_Click. For example, row {12, "30"} sets tbKey to
                // 12 and tbValue to 30.
                tbKey.Text = ((KeyValuePair<int, string>)sourceListView.SelectedItem).Key.ToString();
                tbValue.Text = ((KeyValuePair<int, string>)sourceListView.SelectedItem).Value;
            }
        }

        private void btnClone_Click(object sender, RoutedEventArgs e)
        {
        }

        private void IncreaseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter is required and names the field as "Part.Field", for example
            // "Eye.ColorId"; ToString throws if it is null.
            string idpart = e.Parameter.ToString();

            // With no save loaded or no actor chosen, the null-conditional chain yields null and
            // the command does nothing.
            Appearance appearance = TaiwuData.Current?.CurrentActor?.Appearance;
            if (appearance != null)
            {
                // Each case adds one to a single field; for instance "Hair.ItemId" with ItemId 4
                // becomes 5. No upper bound is checked here.
                switch (idpart)
                {
                    case "Nose.ItemId":
                        appearance.Nose.ItemId++;
                        break;
                    case "Nose.ColorId":
                        appearance.Nose.ColorId++;
                        break;
                    case "Eye.ItemId":
                        appearance.Eye.ItemId++;
                        break;
                    case "Eye.ColorId":
                        appearance.Eye.ColorId++;
                        break;
                    case "Mouse.ItemId":
                        appearance.Mouse.ItemId++;
                        break;
                    case "Mouse.ColorId":
                        appearance.Mouse.ColorId++;
                        break;
                    case "Mark.ItemId":
                        appearance.Mark.ItemId++;
                        break;
                    case "Mark.ColorId":
                        appearance.Mark.ColorId++;
                        break;
                    case "Hair.ItemId":
                        appearance.Hair.ItemId++;
                        break;
                    case "Hair.ColorId":
                        appearance.Hair.ColorId++;
                        break;
                    case "Brow.ItemId":
                        appearance.Brow.ItemId++;
                        break;
                    case "Brow.ColorId":
                        appearance.Brow.ColorId++;
                        break;
                    case "Mustache.ItemId":
                        appearance.Mustache.ItemId++;
                        break;
                    case "Mustache.ColorId":
                        appearance.Mustache.ColorId++;
                        break;
                    case "Dress.ItemId":
                        appearance.Dress.ItemId++;
                        break;
                    case "Dress.ColorId":
                        appearance.Dress.ColorId++;
                        break;
                    // Unrecognised parameter strings are ignored.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Mirrors the handler above, with the same parameter strings and null checks, but each
        /// case subtracts one.
        /// </summary>
        private void DecreaseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string idpart = e.Parameter.ToString();

            Appearance appearance = TaiwuData.Current?.CurrentActor?.Appearance;
            if (appearance != null)
            {
                // This handler checks no lower bound; as far as this code goes, ColorId 0 becomes
                // -1.
                switch (idpart)
                {
                    case "Nose.ItemId":
                        appearance.Nose.ItemId--;
                        break;
                    case "Nose.ColorId":
                        appearance.Nose.ColorId--;
                        break;
                    case "Eye.ItemId":
                        appearance.Eye.ItemId--;
                        break;
                    case "Eye.ColorId":
                        appearance.Eye.ColorId--;
                        break;
                    case "Mouse.ItemId":
                        appearance.Mouse.ItemId--;
                        break;
                    case "Mouse.ColorId":
                        appearance.Mouse.ColorId--;
                        break;
                    case "Mark.ItemId":
                        appearance.Mark.ItemId--;
                        break;
                    case "Mark.ColorId":
                        appearance.Mark.ColorId--;
                        break;
                    case "Hair.ItemId":
                        appearance.Hair.ItemId--;
                        break;
                    case "Hair.ColorId":
                        appearance.Hair.ColorId--;
                        break;
                    case "Brow.ItemId":
                        appearance.Brow.ItemId--;
                        break;
                    case "Brow.ColorId":
                        appearance.Brow.ColorId--;
                        break;
                    case "Mustache.ItemId":
                        appearance.Mustache.ItemId--;
                        break;
                    case "Mustache.ColorId":
                        appearance.Mustache.ColorId--;
                        break;
                    case "Dress.ItemId":
                        appearance.Dress.ItemId--;
                        break;
                    case "Dress.ColorId":
                        appearance.Dress.ColorId--;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
