/*
 * A small code picker form that passes all of its behaviour to a CodeListLogic built around the
 * form itself. Loading runs init, a list click selects with false, Enter selects with true and
 * Escape ends. Each handler routes exceptions to parseError so that none escape the event. The
 * public fields hold the form's state and default to String.Empty or false.
 */
using System;
using System.Windows.Forms;

namespace torrelio
{
    public partial class CodeListForm : BaseForm
    {
    public String hanCd = String.Empty;
    public String hanNm = String.Empty;
    public bool parentMode = false;
    public String pHanCd = String.Empty;
    public bool hintMode = false;
    public String nowValue = String.Empty;
    public bool isKeySelect = false;

    public System.Windows.Forms.Control target;
    public String hanKbn;

    private CodeListLogic logic;

    public CodeListForm()
        {
            InitializeComponent();
            // The logic is created after InitializeComponent, so lstCode already exists when the
            // form is handed over. It does no work until Load.
            logic = new CodeListLogic(this);
          }

        private void CodeListForm_Load(object sender, EventArgs e)
        {
          try
          {
            logic.init();
          }
          catch (Exception ex)
          {
            parseError(ex);
          }
        }

        private void lstCode_DoubleClick(object sender, EventArgs e)
        {
        }

        private void lstCode_KeyDown(object sender, KeyEventArgs e)
        {
          try {
            // Enter passes true to select, whereas a click passes false. Keys other than Enter and
            // Escape are ignored.
            if (e.KeyCode == Keys.Return) {
              logic.select(true);
            }
            else if (e.KeyCode == Keys.Escape) {
              logic.end();
            }
          }
          catch (Exception ex) {
            parseError(ex);
          }
        }

        private void lstCode_Click(object sender, EventArgs e)
        {
            try
            {
              logic.select(false);
            }
            catch (Exception ex) {
              parseError(ex);
            }

        }
    }
}
