/*
 * Backs the inventory editor view for the current actor. One hierarchy filters owned goods and a
 * second filters item templates that can be added. Each hierarchy has three levels of type
 * selection, and 0 at any level means "all". Changing a level refreshes its view and resets the
 * level below, which cascades the refresh down. Routed commands add or remove goods, or repair the
 * sword, through Mod. Picking a template fills the shared AddGoodsInfo with its stacking, type and
 * attack defaults before it is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Taiwu;
using Taiwu.Class;

namespace TaiwuZD
{
	public partial class ActorBag : UserControl
	{
		/// <summary>
		/// Enabled only for a major current actor who holds no item with Id 5001.
		/// </summary>
		public static RoutedCommand RepairSwordCommand { get; set; } = new RoutedCommand();

		/// <summary>
		/// The default AddGoodsInfo in the metadata is one instance, shared by every ActorBag that
		/// does not set its own value.
		/// </summary>
		public static readonly DependencyProperty AddGoodsInfoProperty = DependencyProperty.Register(
		   "AddGoodsInfo", typeof(AddGoodsInfo), typeof(ActorBag),
		   new PropertyMetadata(new AddGoodsInfo()));
		public AddGoodsInfo AddGoodsInfo
		{
			get { return (AddGoodsInfo)GetValue(AddGoodsInfoProperty); }
			set { SetValue(AddGoodsInfoProperty, value); }
		}
		public ActorBag() : base()
		{
			InitializeComponent();
			// The views are taken after InitializeComponent, so selection handlers that fire
			// during construction see null here and skip refreshing.
			this.ItemTemplateSource = this.FindResource("ItemTemplateSource") as CollectionViewSource;
			this.OwnedItemsSource = this.FindResource("OwnedItemsSource") as CollectionViewSource;
			this.OwnedItemsSource.Filter += OwnedItemSource_Filter;
			this.ItemTemplateSource.Filter += ItemTemplateSource_Filter;
			(this.FindResource("ItemPowerSource") as CollectionViewSource).Filter += ItemPowerSource_Filter;
		}

		/// <summary>
		/// Shows powers by the category selected in lvItemPowerType, using exclusive Id ranges,
		/// e.g. index 2 accepts 201–299. With no selection, Accepted keeps its default.
		/// </summary>
		private void ItemPowerSource_Filter(object sender, FilterEventArgs e)
		{
			if (e.Item is ItemPower item)
			{
				var index = lvItemPowerType.SelectedIndex;
				if (index == -1) return;
				if (index == 0 && item.Id < 100) e.Accepted = true;
				else if (index == 1 && item.Id > 100 && item.Id < 200) e.Accepted = true;
				else if (index == 2 && item.Id > 200 && item.Id < 300) e.Accepted = true;
				else if (index == 3 && item.Id > 300 && item.Id < 400) e.Accepted = true;
				else if (index == 4 && item.Id > 400 && item.Id < 500) e.Accepted = true;
				else if (index == 5 && item.Id > 4000) e.Accepted = true;
				else e.Accepted = false;
			}
		}

		private void OwnedItemSource_Filter(object sender, FilterEventArgs e)
		{
			#region Check filter
			// Cascading check over ItemType[0..2]: an item passes once a level is 0 ("all") or
			// null, and fails at the first level that differs.
			if ((int)lvItemInBagType.SelectedItem == 0)
			{
				e.Accepted = true; return;//所有
			}

			// Level 0 is nonzero here, so the item must match it exactly, e.g. selection 3 hides
			// an item whose ItemType[0] is 5.
			if ((int)lvItemInBagType.SelectedItem != (e.Item as Goods).ItemType[0])
			{
				e.Accepted = false; return;
				//不是本类型
			}
			if ((int)(lvItemInBagTypeSub.SelectedItem ?? 0) == 0)
			{
				e.Accepted = true; return;
				//上级相同，次级为空
			}
			if ((int)lvItemInBagTypeSub.SelectedItem != (e.Item as Goods).ItemType[1])
			{
				e.Accepted = false; return;
				//二级不同
			}
			if ((int)(lvItemInBagTypeSub2.SelectedItem ?? 0) == 0)
			{
				e.Accepted = true; return;
			}
			if ((int)lvItemInBagTypeSub2.SelectedItem != (e.Item as Goods).ItemType[2])
			{
				e.Accepted = false; return;
			}
			e.Accepted = true; return;
			#endregion
		}
		/// <summary>
		/// Same three-level cascade as the owned filter, applied to addable templates.
		/// </summary>
		private void ItemTemplateSource_Filter(object sender, FilterEventArgs e)
		{
			var item = (e.Item as ItemWrapper);
			// Templates with Id 0, 1 or 2 are never offered.
			if (item.Id < 3)
			{
				e.Accepted = false; return;
			}

			if ((int)lvItemType.SelectedItem == 0)
			{
				e.Accepted = true; return;//所有
			}

			if ((int)lvItemType.SelectedItem != item.ItemType[0])
			{
				e.Accepted = false; return;
				//不是本类型
			}
			if ((int)(lvItemTypeSub.SelectedItem ?? 0) == 0)
			{
				e.Accepted = true; return;
				//上级相同，次级为空
			}
			if ((int)lvItemTypeSub.SelectedItem != item.ItemType[1])
			{
				e.Accepted = false; return;
				//二级不同
			}
			if ((int)(lvItemTypeSub2.SelectedItem  ?? 0)== 0)
			{
				e.Accepted = true; return;
			}
			if ((int)lvItemTypeSub2.SelectedItem != item.ItemType[2])
			{
				e.Accepted = false; return;
			}
			e.Accepted = true; return;
		}


		public CollectionViewSource OwnedItemsSource { get; set; }
		public CollectionViewSource ItemTemplateSource { get; set; }

		private void AddItem_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Adding requires a loaded storage path and a chosen template.
			e.CanExecute = !string.IsNullOrWhiteSpace(Global.Inst.StorageFilePath) && lvItemToAdd?.SelectedItem != null;
		}

		public static RoutedCommand AddItemCommand { get; } = new RoutedCommand();

		private void AddItem_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Passes the options collected in AddGoodsInfo, filled by lvItemToAdd_SelectionChanged
			// and the page and attack editors.
			Mod.AddGoods(TaiwuData.Current.CurrentActor, lvItemToAdd.SelectedItem as ItemWrapper, AddGoodsInfo);
		}
		private void RemoveItem_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !string.IsNullOrWhiteSpace(Global.Inst.StorageFilePath) && lvItemOwned?.SelectedItem != null;
		}

		public static RoutedCommand RemoveItemCommand { get; } = new RoutedCommand();

		private void RemoveItem_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The selection is copied to an array before any goods are removed, so changes to
			// SelectedItems cannot disturb the loop.
			foreach (Goods goods in lvItemOwned.SelectedItems.Cast<Goods>().ToArray())
			{
				Mod.RemoveGoods(TaiwuData.Current.CurrentActor, goods);
			}
			// Forces the list to re-read its source after the removals.
			lvItemOwned.InvalidateProperty(ItemsControl.ItemsSourceProperty);
		}

		private void lvItemInBagType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.OwnedItemsSource?.View?.Refresh();
			// Resetting the sub level to 0 ("all") fires its own handler when the index changes,
			// which refreshes again and resets the third level.
			if (lvItemInBagTypeSub != null)  lvItemInBagTypeSub.SelectedIndex = 0;
		}

		private void lvItemInBagTypeSub_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.OwnedItemsSource?.View?.Refresh();
			if (lvItemInBagTypeSub2 != null) lvItemInBagTypeSub2.SelectedIndex = 0;
		}
		private void lvItemInBagTypeSub2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.OwnedItemsSource?.View?.Refresh();
		}

		private void lvItemType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.ItemTemplateSource?.View?.Refresh();
			if(lvItemTypeSub != null) lvItemTypeSub.SelectedIndex = 0;
		}
		private void lvItemTypeSub_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.ItemTemplateSource?.View?.Refresh();
			if (lvItemTypeSub2 != null) lvItemTypeSub2.SelectedIndex = 0;
		}
		private void lvItemTypeSub2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.ItemTemplateSource?.View?.Refresh();
		}

		private void btnSteal_Click(object sender, RoutedEventArgs e)
		{
			var rnd = new Random();
			// Draws random actors until it finds one with items, then moves one random item to the
			// current actor.
			var tarIndex = rnd.Next(0, TaiwuData.Current.AllActors.Count);
			Actor tar = TaiwuData.Current.AllActors[tarIndex];
			while (tar.OwnedItems.Count == 0)
			{
				tarIndex = rnd.Next(0, TaiwuData.Current.AllActors.Count);
				tar = TaiwuData.Current.AllActors[tarIndex];
			}

			var itemindex = rnd.Next(0, tar.OwnedItems.Count);
			var item = tar.OwnedItems[itemindex];

			Mod.MoveGoods(tar, TaiwuData.Current.CurrentActor, item);
			runStealTar.Text = tar.Name;
			runStealItem.Text = item.Name;
			// The brush resource is chosen by item level, e.g. level 4 uses "BrushL4".
			runStealItem.Foreground = this.FindResource($"BrushL{item.Level}") as Brush;
			popSteal.IsOpen = true;
		}

		private void btnSetFullBook_Click(object sender, RoutedEventArgs e)
		{
			// Clears IsMissing on the first ten pages so the book is added complete.
			for (int i = 0; i < 10; i++)
			{
				AddGoodsInfo.BookPages[i].IsMissing = false;
			}
		}

		private void lvItemToAdd_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (lvItemToAdd.SelectedItem is null) return;
			var item = lvItemToAdd.SelectedItem as ItemWrapper;
			// Column 6 equal to "1" marks the template as stackable. For weapons, column 7 seeds
			// the attack values.
			AddGoodsInfo.IsStacked = item[6] == "1";
			AddGoodsInfo.GoodsType = item.ItemType;
			if (item.ItemType.IsWeapon) AddGoodsInfo.SetAttack(item.GetValue(7));
		}

		private void RepairSwordCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = TaiwuData.Current.CurrentActor != null
				&& TaiwuData.Current.CurrentActor.IsMajor
				&& TaiwuData.Current.CurrentActor.OwnedItems.All(x => x.Id != 5001);
		}

		private void RepairSwordCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Mod.RepairSword();
		}

		private void lvItemPowerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			(this.FindResource("ItemPowerSource") as CollectionViewSource)?.View?.Refresh();
		}

		private void lvAttackChoices_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (lvAtt.SelectedIndex != -1)
			{
				var index = lvAtt.SelectedIndex;
				// Writes the chosen option into the slot selected in lvAtt. It falls back to
				// option 0 when the source is not a ListView.
				AddGoodsInfo.AttackArray[index] = AddGoodsInfo.AttackAvaliable[(e.Source as ListView)?.SelectedIndex ?? 0];
				// Re-selects the slot in case replacing the array element cleared lvAtt's
				// selection.
				lvAtt.SelectedIndex = index;
			}
		}
	}
}
