using System;
using System.Collections;
using System.Windows.Forms;

namespace BlogBot.Helpers {
    public static class ListViewHelper {

        /// <summary>
        /// Creates a new, unique Guid
        /// </summary>
        /// <param name="existingItems"></param>
        /// <returns></returns>
        public static Guid GetNewGuid(IEnumerable existingItems) {
            // Retries until no listed item uses the Guid; collisions are rare, so this normally
            // runs once.
            var newGuid = Guid.NewGuid();
            while (!IsGuidUnique(existingItems, newGuid)) {
                newGuid = Guid.NewGuid();
            }
            return newGuid;
        }

        /// <summary>
        /// Tests the given guid to be sure it's unique
        /// </summary>
        /// <param name="existingItems"></param>
        /// <param name="guidToTest"></param>
        /// <returns></returns>
        private static bool IsGuidUnique(IEnumerable existingItems, Guid guidToTest) {
            // Each check walks every item, so the cost grows with the list length.
            foreach (var o in existingItems) {
                // Entries that are not MainListViewItem are skipped and never count as a clash.
                var item = o as MainListViewItem;
                if (item == null) continue;
                if (item.MyBlogItem.Id == guidToTest) {

                    return false;
                }
            }
            return true;
        }
    }
}
