using System.Drawing;
using System.Windows.Forms;

namespace Garnoria.Utilities
{
    public static class DataGridViewUtilities
    {
        /// <summary>
        /// Shows one string a row in the grid's first column, keeping the rows it already has.
        /// </summary>
        public static void Refresh(this DataGridView dataGridView, string[] valueArray)
        {
            if (dataGridView.Rows.Count != valueArray.Length)
            {
                dataGridView.Rows.Clear();
                if (valueArray.Length > 0)
                    dataGridView.Rows.Add(valueArray.Length);
            }
            for (int i = 0; i < valueArray.Length; i++)
                dataGridView.Rows[i].Cells[0].Value = valueArray[i];
        }

        public static void SetForeColor(DataGridViewRow row, Color foreColor, Color selectionForeColor)
        {
            // A copy: under Mono the rows share their template's style, so one row's colour would colour all.
            row.DefaultCellStyle = new DataGridViewCellStyle(row.DefaultCellStyle) { ForeColor = foreColor, SelectionForeColor = selectionForeColor };
        }
    }

    public static class ComboBoxUtilities
    {
        /// <summary>
        /// Makes the combo box show its items' current texts.
        /// </summary>
        public static void Refresh(this ComboBox.ObjectCollection items)
        {
            for (int i = 0; i < items.Count; i++)
                items[i] = items[i];
        }
    }

    public static class RichTextBoxUtilities
    {
        public static void ScrollToBottom(RichTextBox richTextBox)
        {
            richTextBox.SelectionStart = richTextBox.TextLength;
            richTextBox.ScrollToCaret();
        }
    }
}
