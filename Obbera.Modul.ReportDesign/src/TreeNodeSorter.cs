using System;
using System.Collections;
using System.Windows.Forms;

namespace Obbera.Modul.ReportDesign {
    /// <summary>
    /// Orders the nodes of DataFieldsDialog's tree: folders before data fields, each by text.
    /// </summary>
    class TreeNodeSorter : IComparer {
        public int Compare(object x, object y) {
            TreeNode nodeX = (TreeNode)x;
            TreeNode nodeY = (TreeNode)y;
            if (nodeX.ImageIndex != nodeY.ImageIndex) {
                return nodeX.ImageIndex.CompareTo(nodeY.ImageIndex);
            }
            return string.Compare(nodeX.Text, nodeY.Text, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
