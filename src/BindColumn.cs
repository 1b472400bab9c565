/*
 * Describes one grid column, filled by setParams from two comma-separated configuration entries. A
 * per-screen entry is looked up by column id and a shared entry by a global key. The per-screen
 * entry chooses the field, the mode flags and optional overrides; the shared entry supplies title,
 * type, input size and width. If either entry is missing, a message is shown and the remaining
 * fields keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using torrelio;

namespace torrelio
{
    public class BindColumn
    {
        public string colId;

        public string colMode;
        public string fieldId;
        public string colType;
        public bool readOnly;
        public string colTitle;
        public int inputSize;
        public int viewWidth;

        public bool sortable;
        public bool upperMode;
        public bool noTrimMode = false;
        public bool resizable;
        public int strictIntSize = 0;
        public int strictDecSize = 0;

        public string colTypeCustom;
        public void setParams(
            string colId,
            SortedList localConf,
            SortedList globalConf
            )
        {

            this.colId = colId;

            string localParams = (string)localConf[colId];

            // nullチェック
            if (localParams == null)
            {
                MessageUtil.showMessage("HMSVCOMN_99", new string[] { "local 未定義 " + colId });
                return;
            }

            // Positions in the per-screen entry: 0 column mode, 1 field id, 2 flag word (readonly
            // or upper), 3 title, 4 global key, 5 sort, 6 view width, 7 notrim, 8 resize. Missing
            // trailing parts stay empty. For example, "text,,readonly" gives mode "text", field id
            // equal to the column id, read-only on, and global key equal to the column id.
            string[] locals = localParams.Split(',');

            string mode = string.Empty;
            string fieldId = string.Empty;
            string colMode = string.Empty;
            string globalKey = string.Empty;
            string title = string.Empty;
            string view = string.Empty;
            string sortable = string.Empty;
            string notrim = string.Empty;
            string resize = string.Empty;


            if (locals.Length >= 1)
            {
                mode = locals[0];
            }

            if (locals.Length >= 2)
            {
                fieldId = locals[1];
            }

            if (locals.Length >= 3)
            {
                colMode = locals[2];
            }

            if (locals.Length >= 4)
            {
                title = locals[3];
            }

            if (locals.Length >= 5)
            {
                globalKey = locals[4];
            }

            if (locals.Length >= 6)
            {
                sortable = locals[5];
            }

            if (locals.Length >= 7)
            {
                view = locals[6];
            }

            if (locals.Length >= 8)
            {
                notrim = locals[7];
            }

            if (locals.Length >= 9)
            {
                resize = locals[8];
            }

            this.colMode = mode;

            this.fieldId = fieldId;
            if (string.Empty.Equals(this.fieldId))
            {
                this.fieldId = this.colId;
            }

            // Flags need these exact lower-case words; any other word leaves them false. Because
            // both read the same part, readonly and upper cannot both be set.
            this.readOnly = "readonly".Equals(colMode);
            this.upperMode = "upper".Equals(colMode);
            this.sortable = "sort".Equals(sortable);
            this.noTrimMode = "notrim".Equals(notrim);

            // Starts from the global grid setting. A non-empty ninth part overrides it, and any
            // word other than "resize" turns it off.
            this.resizable = GlobalInf.gridColumnResize;


            if (string.Empty.Equals(globalKey))
            {
                globalKey = this.colId;
            }


            string globalParams = (string)globalConf[globalKey];

            // nullチェック
            if (globalParams == null)
            {
                MessageUtil.showMessage("HMSVCOMN_99", new string[] { "global 未定義 " + globalKey });
                return;
            }
            else
            {
                string[] globals = globalParams.Split(',');

                // The shared entry needs at least three parts (title, type, input size); fewer
                // makes the indexing throw. A non-numeric size or width makes Int32.Parse throw.
                this.colTitle = globals[0];
                this.colType = globals[1];

                this.inputSize = Int32.Parse(globals[2]);

                if (globals.Length > 3)
                {
                    this.viewWidth = Int32.Parse(globals[3]);
                }

                // A per-screen title or width, when given, wins over the shared one.
                if (!string.Empty.Equals(title))
                {
                    this.colTitle = title;
                }

                if (!string.Empty.Equals(view))
                {
                    viewWidth = Int32.Parse(view);
                }


                if (!string.Empty.Equals(resize))
                {
                    this.resizable = "resize".Equals(resize);
                }


                if (!string.IsNullOrEmpty(this.colType))
                {
                    // A dotted type splits into a base part and a custom part: "num.2" gives
                    // colType "num" and colTypeCustom "2". Only the first two parts are kept.
                    if (this.colType.IndexOf('.') >= 0)
                    {
                        string[] temps = this.colType.Split('.');
                        this.colType = temps[0];
                        this.colTypeCustom = temps[1];
                    }
                }

            }
        }
    }
}
