/*
 * Resolves paths written as a run of bracketed names, such as "[a][b][c]", against a folder tree:
 * every name but the last must be a folder, walked in turn from the root, and the last names the
 * item looked up. GetMatchingCaptures splits a path with one regex, GetItem walks the tree and can
 * create missing folders, and AddItem and Insert use it to reach the parent folder before adding
 * to its Items. Contains walks the same way but answers false where GetItem would throw.
 */
using System;
using System.Text.RegularExpressions;
using System.Security;

namespace Special.DataServices
{
	public class FolderPath
	{
		/// <summary>
		/// Null and empty names count as legal; any other name is legal only without '[' or ']',
		/// since those delimit path segments; for example "a[b" fails.
		/// </summary>
		public static bool IsItemNameLegal(string name, bool throwException)
		{
			if (name == null || name.Length == 0)
			{
				return true;
			}
			if (name != null && name != "")
			{
				if (name.IndexOfAny(new char[]{'[' , ']'}) == -1)
				{
					return true;
				}
			}
			if (throwException)
			{
				throw new ArgumentException(
					String.Format("Name '{0}' is illegal. Item name cannot contain characters '[]'.",
						name),
					"name");
			}
			return false;
		}

		/// <summary>
		/// Matches one or more bracketed segments each holding at least one non-']' character;
		/// "[a][b]" yields the names "a" and "b". Only the first such run in the text is used, so
		/// text before it is ignored and an empty "[]" ends the run.
		/// </summary>
		static Regex pathRegex = new Regex(@"(\[([^\]]+)\])+");
		protected static CaptureCollection GetMatchingCaptures(string path)
		{
			if (path == null)
			{
				return null;
			}
			Match pathMatch = pathRegex.Match(path);
			if (!pathMatch.Success)
			{
				return null;
			}
			// The last group is the inner name group, and its Captures keeps every repetition in
			// order, not just the final one.
			return pathMatch.Groups[pathMatch.Groups.Count - 1].Captures;
		}

		public static string GetItemName(string path)
		{
			CaptureCollection pathNodes = GetMatchingCaptures(path);
			if (pathNodes == null)
			{
				return null;
			}
			// The last segment is the item's own name: "[a][b]" gives "b".
			return pathNodes[pathNodes.Count - 1].Value;
		}

		protected static IFolderItem GetItem(Folder root, string path, bool createNotExistedFolders)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			CaptureCollection pathNodes = GetMatchingCaptures(path);
			if (pathNodes == null)
			{
				return null;
			}
			int nodesCount = pathNodes.Count;
			// All segments but the last must be folders reached from the current one.
			for(int i = 0; i < nodesCount - 1; i++)
			{
				Capture node = pathNodes[i];
				IFolderItem item = root.Items[node.Value];
				Folder nextFolder = item as Folder;
				if (nextFolder == null)
				{
					if (item == null)
					{
						if (createNotExistedFolders)
						{
							// A missing middle folder is created and added, so its name still
							// passes the collection's checks.
							nextFolder = new Folder(node.Value);
							root.Items.Add(nextFolder);
						}
						else
						{
							throw new ArgumentException("One of the elements in path does not exists.", "path");
						}
					}
					else
					{
						// A non-folder item under a middle name stops the walk.
						throw new ArgumentException(
							String.Format("Incorrect path : '{0}' is not a folder.", node.Value),
							"path");
					}
				}
				root = nextFolder;
			}
			Capture endNode = pathNodes[nodesCount - 1];
			IFolderItem result = root.Items[endNode.Value];
			if (result == null)
			{
				// With creation on, even a missing final element is created, always as a Folder;
				// AddItem(root, "[a][b]", x, true) creates a and b and puts x into b.
				if (createNotExistedFolders)
				{
					result = new Folder(endNode.Value);
					root.Items.Add(result);
				}
			}
			return result;
		}

		public static bool Contains(Folder root, string path)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			CaptureCollection pathNodes = GetMatchingCaptures(path);
			if (pathNodes == null)
			{
				return false;
			}
			int nodesCount = pathNodes.Count;
			for(int i = 0; i < nodesCount - 1; i++)
			{
				Capture node = pathNodes[i];
				IFolderItem item = root.Items[node.Value];
				Folder nextFolder = item as Folder;
				if (nextFolder == null)
				{
					// A missing or non-folder middle element gives false rather than an exception.
					return false;
				}
				root = nextFolder;
			}
			Capture endNode = pathNodes[nodesCount - 1];
			IFolderItem result = root.Items[endNode.Value];
			if (result == null)
			{
				return false;
			}
			return true;
		}

		public static IFolderItem GetItem(Folder root, string path)
		{
			return GetItem(root, path, false);
		}
		public static void AddItem(Folder root, string path, IFolderItem folderItem, bool createNotExistedFolders)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			// The path names the parent folder itself; a final element that is missing with
			// creation off, or is not a folder, gives "Incorrect path.".
			Folder parentFolder = GetItem(root, path, createNotExistedFolders) as Folder;
			if (parentFolder == null)
			{
				throw new ArgumentException("Incorrect path.", "path");
			}
			parentFolder.Items.Add(folderItem);
		}
		public static void AddItem(Folder root, string path, IFolderItem folderItem)
		{
			AddItem(root, path, folderItem, false);
		}
		public static void Insert(Folder root, string path, int index, IFolderItem folderItem, bool createNotExistedFolders)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			Folder parentFolder = GetItem(root, path, createNotExistedFolders) as Folder;
			if (parentFolder == null)
			{
				throw new ArgumentException("Incorrect path.", "path");
			}
			// The collection re-sorts by priority, so the item may not stay at index.
			parentFolder.Items.Insert(index, folderItem);
		}
	}
}
