/*
 * Synchronizes a destination item list with a source list through caller-supplied callbacks, and
 * adds small helpers for moving list entries, comparing and copying string dictionaries, comparing
 * objects property by property, and picking item ids. Update keys every item by its ToListItem
 * string and gives repeated keys an index suffix. It then removes destination items whose key the
 * source lacks, adds source items the destination lacks, and edits matched pairs the modifier
 * reports unequal. Only when none of that happened does it reorder the destination into source
 * order. The modifier callbacks do all mutation; the helper only decides which to call and in what
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DraneZa.Logger;

namespace SolreDor {
	public class EcListHelper
	{
		/// <summary>
		/// ToListItem is the matching key used by Update and FindItem; ToHashItem is consulted only
		/// by Update's quick equality check.
		/// </summary>
		public interface IItem  {
			string ToListItem();
			int ToHashItem();
		}
		/// <summary>
		/// A callback returning false makes Update stop at once and return false, and changes
		/// already made by earlier callbacks stay in place.
		/// </summary>
		public interface IItemListModifier {
			bool AddListItem(IItemList items, IItem item);
			bool EditListItem(IItem src, IItem dst);
			bool RemoveListItem(IItemList items, IItem item);
			bool EqualsListItem(IItem src, IItem dst);
			bool UpdateListItems(IItem[] src, IItemList dst);
		}
		
		public interface IItemList
		{
			IItem Get (int idx);
			int Size();
		}
		
		public interface IItemId {
			uint GetItemId();
		}

		/// <summary>
		/// Overload for callers that do not need to know whether dst was changed.
		/// </summary>
		public static bool Update(IItemListModifier mod, IItemList src, IItemList dst) {
			bool modified;
			return Update(mod, src, dst, out modified);
		}
		/// <summary>
		/// Returns true on success even when nothing changed; modified is set after each successful
		/// callback, so it can already be true when a later callback fails.
		/// </summary>
		public static bool Update(IItemListModifier mod, IItemList src, IItemList dst, out bool modified) {
			modified = false;

			if (InternalError.AssertArgument(mod != null, "mod: null")) {
				return false;
			}
			if (InternalError.AssertArgument(src != null, "src: null")) {
				return false;
			}
			if (InternalError.AssertArgument(dst != null, "dst: null")) {
				return false;
			}

			IItem[] srcArray = ItemListToArray(src);
			IItem[] dstArray = ItemListToArray(dst);

			if (srcArray.Length == 0 && dstArray.Length == 0) {
				return true;
			}
			if (srcArray.Length == dstArray.Length) {
				// With equal lengths and every position equal by ToHashItem, dst counts as in sync
				// and no callback runs, not even EqualsListItem.
				if (srcArray.Where((s, idx) => s.ToHashItem() == dstArray[idx].ToHashItem()).Count() == srcArray.Length) {
					return true;
				}
			}

			// ToDictionary throws if the same item instance occurs twice. dstListInit rewrites
			// srcMap in place, so later srcMap lookups return the suffixed keys for repeated
			// items.
			var srcMap = SrcListToHashMap(srcArray);
			var dstMap = dstListInit(srcMap);

			// dstListToHashList rewrites dstArrayMap the same way, keeping both maps' suffixed
			// keys comparable.
			var dstArrayMap = DstListToHashMap(dstArray);
			var dstHashList = dstListToHashList(dstArrayMap);

			// Check remove
			foreach (IItem item in dstArray) {
				// Removal walks the snapshot taken before any callback, so items added below are
				// never removal candidates. With repeats, a second dst "a" (key "a,0") survives
				// only if the source also has a second "a".
				string itemHash = dstArrayMap[item];

				if (!dstMap.ContainsKey (itemHash)) {
					if (!mod.RemoveListItem (dst, item)) {
						return false;
					}
					modified = true;
				}
			}
			// Check add
			foreach (IItem item in srcArray) {
				string itemHash = srcMap[item];
				
				// A source key absent from dst, suffix included, means a new item.
				if (!dstHashList.ContainsKey (itemHash)) {
					if (!mod.AddListItem (dst, item)) {
						return false;
					}
					modified = true;
				}
			}
			// Check edit
			foreach (IItem item in srcArray) {
				string itemHash = srcMap[item];

				if (dstHashList.ContainsKey (itemHash)) {
					IItem dstItem = dstHashList[itemHash];
					// Keys match, so the modifier decides whether contents differ and EditListItem
					// receives the source item first and the destination item second.
					if (!mod.EqualsListItem (item, dstItem)) {
						if (!mod.EditListItem (item, dstItem)) {
							return false;
						}
						modified = true;
					}
				}
			}
			// Update list
			dstArray = ItemListToArray(dst);
			// Reordering happens only when this call added, removed and edited nothing, so after
			// any content change the order is not touched in the same call.
			if (!modified) {
				if (srcArray.Length == dstArray.Length) {

					Dictionary<string, int> indexMap = new Dictionary<string, int>();
					for (int i = 0; i < srcArray.Length; i++) {
						// Maps each source key to its position, e.g. src keys a,b give a→0, b→1.
						indexMap.Add(srcMap[srcArray[i]], i);
					}
					IItem[] dstNew = new IItem[srcArray.Length];
					foreach (IItem item in dstArray) {
						string itemHash = dstArrayMap[item];
						if (indexMap.ContainsKey(itemHash)) {
							int index = indexMap[itemHash];
							// dst items land at the position of their source counterpart; dst b,a
							// becomes a,b.
							dstNew[index] = item;
						}
					}
					// Orders are compared as joined key strings: "a;b;" against "b;a;" differ, so
					// UpdateListItems is called with the reordered array.
					string newItemHash = dstNew.Aggregate(String.Empty, (h, d) => h + dstArrayMap[d] + ";");
					string oldItemHash = dstArray.Aggregate(String.Empty, (h, d) => h + dstArrayMap[d] + ";");
					
					if (!newItemHash.Equals(oldItemHash)) {
						if (!mod.UpdateListItems(dstNew, dst)) {
							return false;
						}
						modified = true;
					}
				}
			}
			return true;
		}

		private static Dictionary <IItem, string> SrcListToHashMap(IItem[] list) {
			return list.ToDictionary(d => d, d => d.ToListItem ());
		}

		/// <summary>
		/// Builds key→item, keeping the first item per key and giving later repeats "key,n". Three
		/// items keyed "a" yield "a", "a,0" and "a,1".
		/// </summary>
		private static Dictionary <string, IItem> dstListInit(Dictionary <IItem, string> prev) {
			List <IItem> items = new List<IItem>();
			Dictionary <IItem, string> cur = prev;
			Dictionary <string, IItem> map = new Dictionary <string, IItem>();
			foreach (KeyValuePair <IItem, string> pair in cur) {
				if (map.ContainsKey(pair.Value)) {
					items.Add(pair.Key);
				}
				else {
					map.Add(pair.Value, pair.Key);
				}
			}
			foreach (IItem item in items) {
				// n is the position within the list of repeats, not within the original list.
				string hashNew = item.ToListItem() + "," + items.IndexOf(item);
				map.Add(hashNew, item);
				// cur is the caller's dictionary itself, so the caller's map now holds the
				// suffixed key.
				cur[item] = hashNew;
			}

			return map;
		}

		public static IItem[] ItemListToArray(IItemList src) {
			if (InternalError.AssertArgument (src != null, "items: null")) {
				return null;
			}
			
			// Returns null when the guard trips; otherwise a snapshot of the list in index order.
			IItem[] items = new IItem[src.Size ()];
			for (int i = 0; i < src.Size (); i++) {
				
				items [i] = src.Get (i);
			}
			return items;
		}

		public static IItem FindItem(IItemList src, IItem item) {
			if (InternalError.AssertArgument (src != null, "src: null")) {
				return null;
			}
			if (InternalError.AssertArgument (item != null, "item: null")) {
				return null;
			}
			return FindItem (src, item.ToListItem());
		}

		public static IItem FindItem(IItemList src, string itemStr) {
			if (InternalError.AssertArgument (src != null, "src: null")) {
				return null;
			}
			if (InternalError.AssertArgument (itemStr != null, "item: null")) {
				return null;
			}
			
			// Linear scan; the first item whose ToListItem equals itemStr wins, null if none.
			for (int i = 0; i < src.Size (); i++) {
				IItem item = src.Get(i);
				
				if(itemStr.Equals(item.ToListItem())) {
					return item;
				}
			}
			return null;
		}

		public static bool CanMoveItem(IList items, object item, int step, IList movedItems = null) {
			if (InternalError.AssertListArgument (items, "items: null")) {
				return false;
			}
			if (InternalError.AssertArgument (item != null, "item: null")) {
				return false;
			}
			if (InternalError.AssertArgument (step == -1 || step == 1, "step: not 1 or -1")) {
				return false;
			}
			// movedItems must accept Add, since the item and its neighbour are appended to it.
			if (InternalError.AssertArgument (movedItems == null || (!movedItems.IsFixedSize && !movedItems.IsReadOnly), "movedItems: read-only or fixed size")) {
				return false;
			}

			int oldIndex = items.IndexOf (item);
			// Fails when the item is absent or the neighbour would fall outside the list.
			if (oldIndex == -1 || oldIndex + step < 0 || items.Count <= (oldIndex + step)) {
				return false;
			}

			if (0 <= (oldIndex + step) && (oldIndex + step) < items.Count) {

				if (movedItems != null) {
					// Appends the moving item first, then the neighbour it would swap with.
					movedItems.Add (items [oldIndex]);
					movedItems.Add (items [oldIndex + step]);
				}
				return true;
			}
			return false;
		}

		public static bool MoveItem(IList items, object item, int step) {
			if (InternalError.AssertListArgument (items, "items: null")) {
				return false;
			}
			if (InternalError.AssertArgument (item != null, "item: null")) {
				return false;
			}
			if (InternalError.AssertArgument (step == -1 || step == 1, "step: not 1 or -1")) {
				return false;
			}
			int oldIndex = items.IndexOf (item);
			// IndexOf finds the first occurrence, so with duplicates that occurrence moves.
			if (oldIndex == -1 || oldIndex + step < 0 || items.Count <= (oldIndex + step)) {
				return false;
			}
			// Swaps with the neighbour: moving y by -1 in x,y,z gives y,x,z.
			items [oldIndex] = items [oldIndex + step];
			items [oldIndex + step] = item;
			return true;
		}

		public static bool StringDictionaryChanged(Dictionary <string, string> inMap, Dictionary <string, string> outMap)  {
			if (InternalError.AssertListArgument(inMap, "inMap: null")) {
				return false;
			}
			if (InternalError.AssertListArgument(outMap, "outMap: null")) {
				return false;
			}

			// Different counts already prove a change; with equal counts, checking inMap's keys
			// alone suffices.
			if (inMap.Count != outMap.Count) {
				return true;
			}
			foreach (string key in inMap.Keys) {
				if (!outMap.ContainsKey(key)) {
					return true;
				}
				if (!outMap[key].Equals(inMap[key])) {
					return true;
				}
			}
			return false;
		}

		public static bool CopyStringDictionary(Dictionary <string, string> inMap, Dictionary <string, string> outMap)  {
			if (InternalError.AssertListArgument(inMap, "inMap: null")) {
				return false;
			}
			if (InternalError.AssertListArgument(outMap, "outMap: null")) {
				return false;
			}

			bool changed = false;;
			// Compares in both directions because counts are not checked here.
			foreach (string key in inMap.Keys) {
				if (!outMap.ContainsKey(key)) {
					changed = true;
					break;
				}
				if (!outMap[key].Equals(inMap[key])) {
					changed = true;
					break;
				}
			}
			if (!changed) {
				foreach (string key in outMap.Keys) {
					if (!inMap.ContainsKey(key)) {
						changed = true;
						break;
					}
					if (!inMap[key].Equals(outMap[key])) {
						changed = true;
						break;
					}
				}
			}

			// Returns true only when outMap was rewritten from inMap.
			if (changed) {
				// 変更があったら上書き
				outMap.Clear();
				foreach (string key in inMap.Keys) {
					outMap.Add(key, inMap[key]);
				}
				return true;
			}
			return false;
		}

		public static bool PropertiesListChanged(IList entry1, IList entry2, string ignored = null) {
			// An empty list counts the same as null, so null against empty is unchanged.
			if (entry1 != null && entry1.Count == 0) {
				entry1 = null;
			}
			if (entry2 != null && entry2.Count == 0) {
				entry2 = null;
			}
			if (entry1 == null && entry2 == null) {
				return false;
			}
			if (entry1 == null || entry2 == null) {
				return true;
			}
			if (entry1.Count != entry2.Count) {
				return true;
			}
			for (int i = 0; i < entry1.Count; i++) {
				// Elements are compared pairwise by position, so the same elements in another
				// order count as changed.
				if (!PropertiesEquals(entry1[i], entry2[i], ignored)) {
					return true;
				}
			}
			return false;
		}

		public static bool PropertiesEquals(object obj1, object obj2, string ignored = null) {
			if (InternalError.AssertArgument(obj1 != null, "obj1: null")) {
				return false;
			}
			if (InternalError.AssertArgument(obj2 != null, "obj2: null")) {
				return false;
			}

			Type type = obj1.GetType();
			// Properties come from obj1's type; a type without public properties falls back to
			// Equals.
			PropertyInfo[] propInfo = type.GetProperties();
			if (propInfo.Length == 0) {
				return obj1.Equals(obj2);
			}
			// Names are split on commas without trimming, so "A, B" ignores "A" but not "B".
			string [] ignoredList = !String.IsNullOrEmpty(ignored) ? ignored.Split(',') : null;
			foreach (PropertyInfo info in propInfo) {
				if (ignoredList != null && ignoredList.Any (s => s.Equals(info.Name))) {
					// 確認除外
					continue;
				}
				PropertyInfo prop1 = type.GetProperty (info.Name);
				PropertyInfo prop2 = obj2.GetType().GetProperty(info.Name);
				// A property that obj2's type lacks is skipped rather than counted as a
				// difference.
				if (prop1 == null || prop2 == null) {
					continue;
				}
				
				object val1 = prop1.GetValue(obj1, null);
				object val2 = prop2.GetValue(obj2, null);
				
				if (val1 == null && val2 == null) {
					continue;
				}
				if (val1 == null || val2 == null) {
					return false;
				}
				
				IList val1List = val1 as IList;
				IList val2List = val2 as IList;
				
				if (val1List != null && val2List != null) {
					// Nested lists are compared without the ignored list, so ignored names apply
					// only at the top level.
					if (PropertiesListChanged(val1List, val2List)) {
						return false;
					}
				}
				else if (!val1.Equals(val2)) {
					return false;
				}
			}
			return true;
		}

		public static uint GetNextItemId(IEnumerable<IItemId> items) {
			if (InternalError.AssertListArgument(items, "item: null")) {
				return 0;
			}

			List <IItemId> list = items.ToList();
			// No items gives 1; ids 3 and 7 give 8.
			if (list.Count <= 0) {
				return 1;
			}
			return list.Max(d => d.GetItemId()) + 1;
		}

		public static uint GetMaxItemId(IEnumerable<IItemId> items) {
			if (InternalError.AssertListArgument(items, "item: null")) {
				return 0;
			}
			List <IItemId> list = items.ToList();
			if (list.Count <= 0) {
				// No items gives 0, the same value returned when the guard trips.
				return 0;
			}
			return list.Max(d => d.GetItemId());
		}

		private static Dictionary <string, IItem> dstListToHashList(Dictionary <IItem, string> prev) {
			return dstListInit(prev);
		}

		private static Dictionary <IItem, string> DstListToHashMap(IItem[] list) {
			return list.ToDictionary (d => d, d => d.ToListItem ());
		}
	}
}
