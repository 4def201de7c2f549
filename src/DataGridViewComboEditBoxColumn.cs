/*
 * Provides a DataGridView combo-box column whose cells accept free text as well as choices from
 * the list. The column only installs the custom cell as its template. The cell switches its
 * editing ComboBox to an editable style and shows the raw value. It also lets values that are not
 * in Items pass through formatting and parsing as plain strings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace 数据记录仪配置工具
{
    /// <summary>
    /// 可以下拉选择也可以直接输入的ComboBox列
    /// </summary>
    public class DataGridViewComboEditBoxColumn : DataGridViewComboBoxColumn
    {
        public DataGridViewComboEditBoxColumn()
        {
            this.CellTemplate = new DataGridViewComboEditBoxCell();
        }
    }

    /// <summary>
    /// 可以下拉选择也可以直接输入的ComboBox单元格,输入的内容作为单元格的值
    /// </summary>
    public class DataGridViewComboEditBoxCell : DataGridViewComboBoxCell
    {
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The editing control belongs to the grid and is reused between cells, so the style
            // has to be set again each time a cell starts editing.
            ComboBox cmb = this.DataGridView.EditingControl as ComboBox;
            if (cmb != null)
            {
                cmb.DropDownStyle = ComboBoxStyle.DropDown;
                // Writing Text directly shows the stored value even when it is not one of the
                // Items, and a null value shows as empty text.
                cmb.Text = (this.Value ?? "").ToString();
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // A value outside Items is displayed as its own string and does not go through the
            // base lookup against Items; null and listed values still use the base path.
            if (value != null && !this.Items.Contains(value))
                return value.ToString();
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            // Typed text that matches no item becomes the cell value as a string, so typing "7"
            // into a list without "7" stores "7".
            if (formattedValue != null && !this.Items.Contains(formattedValue))
                return formattedValue.ToString();
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }
    }
}
