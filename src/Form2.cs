/*
 * Shows a PROFIBUS filter as check boxes plus a checked list of 127 device entries, and builds a
 * new filter from them. Each check box's Tag holds the FieldInfo of the filter field it mirrors,
 * so showFilter reads those fields and get_filter_result writes them by reflection. When the
 * dialog closes without OK, the boxes are reset to the opening filter, so get_filter_result then
 * returns those conditions.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ProfibusViewer
{
    /*过滤条件设置窗口*/
    public partial class Form2 : Form
    {
        // The filter the dialog was opened with. It is only read, never changed.
        private CPROFIBUS_FILTER cFilterOrigin;

        public Form2(CPROFIBUS_FILTER cFilter)
        {
            InitializeComponent();
            cFilterOrigin = cFilter;
            showFilter(cFilterOrigin);
        }

        /*将过滤对象显示到复选框*/
        private void showFilter(CPROFIBUS_FILTER cFilter)
        {
            foreach (CheckBox cBox in aCheckBoxes)
            {
                // The Tag must be a FieldInfo of a bool field on CPROFIBUS_FILTER, or the cast
                // throws.
                cBox.Checked = (bool)((FieldInfo)cBox.Tag).GetValue(cFilter);
            }
            // Needs at least 127 items in checkedListBox1 and at least 127 entries in
            // abSelectedDevList.
            for (int i = 0; i < 127; i++)
            {
                checkedListBox1.SetItemChecked(i, cFilter.abSelectedDevList[i]);
            }
        }

        /*取得过滤条件: 确定时为窗口中的选择, 取消时为打开时的条件*/
        public void get_filter_result(ref CPROFIBUS_FILTER cFilter)
        {
            // The caller's reference is replaced by this new object, so the filter it passed in is
            // left unchanged.
            CPROFIBUS_FILTER cResult = new CPROFIBUS_FILTER();
            foreach (CheckBox cBox in aCheckBoxes)
            {
                ((FieldInfo)cBox.Tag).SetValue(cResult, cBox.Checked);
            }
            for (int i = 0; i < 127; i++)
            {
                cResult.abSelectedDevList[i] = checkedListBox1.GetItemChecked(i);
            }
            cFilter = cResult;
        }

        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Cancel, or closing the window, puts back the conditions the dialog opened with.
            if (DialogResult != DialogResult.OK)
            {
                showFilter(cFilterOrigin);
            }
        }
    }
}
