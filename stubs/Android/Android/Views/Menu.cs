// Stand-in for the Android platform (Android.Views): menus inflated from the app's Resources/menu/*.xml.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.Views
{
	public interface IMenu
	{
		IMenuItem FindItem(int id);
		int Size();
		IMenuItem GetItem(int index);
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		string TitleFormatted { get; }
		bool IsVisible { get; }
		IMenuItem SetVisible(bool visible);
	}

	class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();

		public IMenuItem FindItem(int id) { return Items.FirstOrDefault(i => i.ItemId == id); }
		public int Size() { return Items.Count; }
		public IMenuItem GetItem(int index) { return Items[index]; }
	}

	class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		public string TitleFormatted { get; set; }
		public bool IsVisible { get; set; } = true;
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
		public override string ToString() { return TitleFormatted; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater(Context context) { }

		/// <summary>Adds the items of Resources/menu/&lt;name&gt;.xml to the menu.</summary>
		public void Inflate(int menuRes, IMenu menu)
		{
			// Nested submenu items are added flat into this one menu, where Android builds a
			// submenu for them; a menu other than this stub's Menu fails the cast.
			foreach (var item in Res.Xml("Menu", menuRes).Descendants("item"))
				((Menu)menu).Items.Add(new MenuItem
				{
					ItemId = Res.Id((string)item.Attribute(Res.AndroidNs + "id")),
					TitleFormatted = Res.Text((string)item.Attribute(Res.AndroidNs + "title")),
					IsVisible = (string)item.Attribute(Res.AndroidNs + "visible") != "false"
				});
		}
	}
}
