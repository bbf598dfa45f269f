/*
 * A tool-window form that restores its last saved position and size from user settings when it is
 * constructed, and saves them back when it closes. It fills its embedded info-dialog control with
 * label/value pairs describing a field, a table, or a field's foreign keys. Each Show method
 * builds an InfoDialogList from a DataClass lookup, sets the window title, and then passes the
 * list to LoadData, which replaces whatever rows were shown before.
 */
using System.Windows.Forms;

namespace SQLtool.UC_SQLtool.InfoWindow
{
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using Telvevio.Common;
    using global::SQLtool.UC_SQLtool.Structure;
    using global::SQLtool.UC_SQLtool.UC_InfoDialog;

    public partial class InfoWindow : Form
    {
        public InfoWindow()
        {
            this.InitializeComponent();
            System.Drawing.Point p = InfoWindowSettings.Default.InfoWindowLocation;
            System.Drawing.Size s = InfoWindowSettings.Default.InfoWindowSize;
            this.Location = p;
            this.Size = s;
        }

        private void InfoWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When the window is maximized or minimized, Bounds holds that state's rectangle, so
            // RestoreBounds is used instead to save the normal-state position and size.
            System.Drawing.Rectangle b = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
            InfoWindowSettings.Default.InfoWindowLocation = b.Location;
            InfoWindowSettings.Default.InfoWindowSize = b.Size;
            // Save persists the user-scoped values so that the next InfoWindow constructor reads
            // them back.
            InfoWindowSettings.Default.Save();
        }

        public void ShowField(global::SQLtool.UC_SQLtool.Structure.Field field)
        {
            InfoDialogList infos = DataClass.getFieldStructure(field);

            this.Text = "Information om " + field.TableName + "." + field.FieldName;
            this.uC_InfoDialog1.LoadData(infos);
        }
        public void ShowTable(Table tabel)
        {
            InfoDialogList infos = DataClass.getTableInfo(tabel);

            this.Text = "Information om " + tabel.TableName;
            this.uC_InfoDialog1.LoadData(infos);
        }
        public void ShowForeignKeys(string tabel, string field)
        {
            Dictionary<string, List<ForeignKey>> fks = DataClass.getForeignKeys(tabel);
            this.Text = "Information om Foreign Keys for " + tabel + "." + field;

            InfoDialogList infos = new InfoDialogList();

            // If the field has no foreign keys, infos stays empty and LoadData shows an empty
            // grid.
            if (fks.ContainsKey(field))
            {
                foreach (ForeignKey fk in fks[field])
                {
                    string constraintName = fk.ConstraintName;
                    infos.Add("Constraint name:", constraintName);
                    infos.Add(string.Empty, string.Empty);
                    // Each field of the table that belongs to the same constraint is listed. For
                    // example, a two-column constraint yields two groups of field name, referenced
                    // table and referenced field, each followed by a blank row.
                    foreach (KeyValuePair<string, List<ForeignKey>> fkstruct in fks)
                    {
                        foreach (ForeignKey fk1 in fkstruct.Value)
                        {
                            if (fk1.ConstraintName == constraintName)
                            {
                                infos.Add("Feltnavn:", fkstruct.Key);
                                infos.Add("Reference tabel:", fk1.TableName);
                                infos.Add("Reference feltnavn:", fk1.FieldName);
                                infos.Add(string.Empty, string.Empty);
                            }
                        }
                    }
                }
            }

            this.uC_InfoDialog1.LoadData(infos);
        }
    }
}
