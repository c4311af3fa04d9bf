/*
 * Unit tests for the folder tree: items are added by bracketed paths, names must be unique within
 * a folder, items are ordered by priority and then by insertion, and collection events fire.
 * UniqueFolderItemBase items and folders belong to one folder at a time, so adding one elsewhere,
 * or setting its Folder, moves it. Names joins the item names of a folder in the order the
 * collection yields them, which the ordering asserts compare against.
 */
using System;
using System.Collections;
using Special.DataServices;
using Xunit;

namespace Special.Tests
{
	public class FolderTests
	{
		private class Leaf : FolderItemBase
		{
			public Leaf(string name) : base(name)
			{
			}
		}

		private static string Names(Folder folder)
		{
			ArrayList names = new ArrayList();
			foreach (IFolderItem item in folder.Items)
			{
				names.Add(item.Name);
			}
			return string.Join(",", (string[]) names.ToArray(typeof(string)));
		}

		[Fact]
		public void FolderTreeAddsFindsAndSortsItems()
		{
			Folder root = new Folder("root");
			Leaf leaf = new Leaf("leaf");
			// The true flag creates the missing folders x and y along the bracketed path.
			root.Add("[x][y]", leaf, true);
			Folder y = (Folder) FolderPath.GetItem(root, "[x][y]");
			Assert.True(root.Contains("[x][y][leaf]"));
			Assert.Same(leaf, FolderPath.GetItem(root, "[x][y][leaf]"));
			// Without that flag a missing folder on the path is an error.
			Assert.Throws<ArgumentException>(() => root.Add("[missing]", new Leaf("z"), false));

			// The folder already holds an item named "leaf".
			Assert.Throws<ArgumentException>(() => y.Items.Add(new Leaf("leaf")));
			Leaf other = new Leaf("other");
			y.Items.Add(other);
			// A rename that would clash with a sibling is vetoed, and the old name stays.
			Assert.Throws<ArgumentException>(() => other.Name = "leaf");
			Assert.Equal("other", other.Name);

			// Clear lets go of the items: a former item is no longer vetoed by the folder.
			y.Items.Clear();
			y.Items.Add(new Leaf("taken"));
			other.Name = "taken";
			Assert.Equal("taken", other.Name);
			// A bracket inside a name is refused, since brackets delimit path segments.
			Assert.Throws<ArgumentException>(() => new Leaf("a[b"));

			Folder folder = new Folder("f");
			System.Collections.Generic.List<string> events = new System.Collections.Generic.List<string>();
			folder.Items.Adding += delegate { events.Add("adding"); };
			folder.Items.Added += delegate { events.Add("added"); };
			folder.Items.Removing += delegate { events.Add("removing"); };
			folder.Items.Removed += delegate { events.Add("removed"); };
			folder.Items.Changed += delegate { events.Add("changed"); };
			Leaf c = new Leaf("c");
			folder.Items.Add(new Leaf("a"));
			folder.Items.Add(new Leaf("b"));
			folder.Items.Add(c);
			Assert.Equal("a,b,c", Names(folder));
			Leaf high = new Leaf("high");
			high.Priority = FolderItemPriority.High;
			folder.Items.Add(high);
			// A high-priority item goes ahead of all normal ones.
			Assert.Equal("high,a,b,c", Names(folder));
			c.Priority = FolderItemPriority.High;
			// Raising c's priority re-sorts at once: c follows the earlier high item and comes
			// before a and b.
			Assert.Equal("high,c,a,b", Names(folder));
			folder.Items.Remove(c);
			Assert.Contains("adding", events);
			Assert.Contains("added", events);
			Assert.Contains("removing", events);
			Assert.Contains("removed", events);
			Assert.Contains("changed", events);

			Folder many = new Folder("many");
			string[] added = new string[20];
			for (int i = 0; i < added.Length; i++)
			{
				added[i] = "n" + i;
				many.Items.Add(new Leaf(added[i]));
			}
			// Twenty normal items keep their insertion order.
			Assert.Equal(string.Join(",", added), Names(many));

			Assert.Single(root.Folders);
			// Folders lists only subfolders, here just x.
			Assert.Same(root.Items["x"], root.Folders[0]);
		}

		[Fact]
		public void UniqueItemsMoveBetweenFolders()
		{
			Folder a = new Folder("a");
			Folder b = new Folder("b");
			UniqueFolderItemBase item = new UniqueFolderItemBase("item");
			a.Items.Add(item);
			Assert.Same(a, item.Folder);

			// Adding a unique item to b takes it out of a.
			b.Items.Add(item);
			Assert.Same(b, item.Folder);
			Assert.False(a.Items.Contains(item));
			Assert.True(b.Items.Contains(item));

			// Setting Folder moves the item back just as adding does.
			item.Folder = a;
			Assert.Same(a, item.Folder);
			Assert.True(a.Items.Contains(item));
			Assert.False(b.Items.Contains(item));

			Folder moved = new Folder("moved");
			a.Items.Add(moved);
			moved.Items.Add(new Leaf("inside"));
			// A folder moves with its contents intact.
			b.Items.Add(moved);
			Assert.Same(b, moved.Folder);
			Assert.False(a.Items.Contains(moved));
			Assert.True(b.Contains("[moved][inside]"));

			// A null Folder detaches the item from every folder.
			item.Folder = null;
			Assert.False(a.Items.Contains(item));
			Assert.Null(item.Folder);
		}
	}
}
