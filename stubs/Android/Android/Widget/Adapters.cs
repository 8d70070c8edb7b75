// Stand-in for the Android platform (Android.Widget): adapters, lists, spinners and popup menus.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.StandIn;
using Android.Views;

namespace Android.Widget
{
	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter { }

	public interface ISpinnerAdapter : IAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		public BaseAdapter() { }

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		internal event Action DataSetChanged;

		/// <summary>The lists and spinners showing the adapter build their item views again.</summary>
		public virtual void NotifyDataSetChanged() { DataSetChanged?.Invoke(); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) { return this[position]?.ToString(); }
	}

	/// <summary>Shows each item's ToString in the text view of the given layout.</summary>
	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly Context context;
		readonly int resource;
		readonly IList<T> objects;

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			this.context = context;
			resource = textViewResourceId;
			this.objects = objects;
		}

		public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }

		public override int Count { get { return objects.Count; } }
		public override T this[int position] { get { return objects[position]; } }
		public override long GetItemId(int position) { return position; }
		public int DropDownViewResource { get; private set; }

		public void SetDropDownViewResource(int resource) { DropDownViewResource = resource; }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
			// If the layout's root is not a TextView this falls back to Text1, where Android's
			// ArrayAdapter, given no field id, requires the root to be a TextView.
			var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
			text.Text = objects[position]?.ToString();
			return view;
		}
	}

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	/// <summary>
	/// The item views are the adapter's GetView for each item, built after the current work on the UI thread (as a
	/// layout pass does) whenever the adapter is set or its data changes; they are the view's children.
	/// </summary>
	public abstract class AdapterView : ViewGroup
	{
		IAdapter adapter;

		protected AdapterView(Context context) : base(context) { }

		internal IAdapter RawAdapter
		{
			get { return adapter; }
			set
			{
				if (adapter is BaseAdapter old)
					old.DataSetChanged -= Refill;
				adapter = value;
				if (adapter is BaseAdapter now)
					now.DataSetChanged += Refill;
				Refill();
			}
		}

		internal void Refill()
		{
			Device.Post(() =>
			{
				RemoveAllViews();
				// Builds a view for every item with no recycled convertView, where Android builds
				// only the rows on screen and reuses old ones.
				for (int i = 0; i < Count; i++)
					AddView(adapter.GetView(i, null, this));
			});
		}

		public int Count { get { return adapter?.Count ?? 0; } }
		public int SelectedItemPosition { get; protected set; } = -1;
		public Java.Lang.Object SelectedItem { get { return SelectedItemPosition >= 0 && SelectedItemPosition < Count ? adapter.GetItem(SelectedItemPosition) : null; } }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public bool PerformItemClick(View view, int position, long id)
		{
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
			return ItemClick != null;
		}

		public virtual void SetSelection(int position)
		{
			// Raises ItemSelected at once with a null view, even for the position already
			// selected; Android reports it after layout and only on a change.
			SelectedItemPosition = position;
			if (position >= 0 && position < Count)
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, adapter.GetItemId(position)));
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}

		public override string Describe() { return base.Describe() + " " + Count + " items, selected " + SelectedItemPosition; }
	}

	public class ListView : AdapterView
	{
		public ListView(Context context) : base(context) { }

		public IListAdapter Adapter
		{
			get { return (IListAdapter)RawAdapter; }
			set { RawAdapter = value; }
		}

		public ChoiceMode ChoiceMode { get; set; }
		public int CheckedItemPosition { get; private set; } = -1;

		public void SetItemChecked(int position, bool value)
		{
			// Ignores ChoiceMode, where Android leaves the check unchanged in mode None.
			if (value)
				CheckedItemPosition = position;
			else if (CheckedItemPosition == position)
				CheckedItemPosition = -1;
		}

		public void InvalidateViews() { Refill(); }

		public override string Describe() { return base.Describe() + ", checked " + CheckedItemPosition; }
	}

	public class Spinner : AdapterView
	{
		public Spinner(Context context) : base(context) { }

		public ISpinnerAdapter Adapter
		{
			get { return (ISpinnerAdapter)RawAdapter; }
			set
			{
				RawAdapter = value;
				// Selects the first item without raising ItemSelected; an Android spinner reports
				// its first selection to the listener after layout.
				SelectedItemPosition = Count > 0 ? 0 : -1;
			}
		}
	}

	/// <summary>A shown popup menu is Device.Menu until an item is picked or it is closed.</summary>
	public class PopupMenu : Java.Lang.Object
	{
		readonly Context context;

		public PopupMenu(Context context, View anchor) { this.context = context; }

		public IMenu Menu { get; } = new Android.Views.Menu();
		public MenuInflater MenuInflater { get { return new MenuInflater(context); } }

		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

		public void Show() { Device.Menu = this; }

		public void Dismiss()
		{
			if (Device.Menu == this)
				Device.Menu = null;
		}

		internal void Pick(int itemId)
		{
			MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, Menu.FindItem(itemId)));
		}

		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}
	}
}
