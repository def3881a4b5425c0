/*
 * Shows an import record in read-only controls, as every editor control is set to ForceReadOnly.
 * The designer part creates and lays out the controls, and CustomInitControls binds each one to a
 * field of IMPORT_ELEMENTS by setting its data path and then connecting it.
 */
#region Using Directives

using System.Windows.Forms;

using GEst;
using GEst.Client;
using GEst.Expression;
using GEst.UI;
using GEst.UI.Common;
using GEst.User;

using VCLib;
using VCLib.Common;
using VCLib.TableLib;
using VCLib.User;

using STOR.Entities;

#endregion

namespace STOR.Client
{
    public partial class ImportElementsForm : STORDataForm
    {

        #region Свойства

        private IMPORT_ELEMENTS ImportElements
        {
            // The cast throws InvalidCastException if the current data object is not an
            // IMPORT_ELEMENTS.
            get { return (IMPORT_ELEMENTS)DataObjectAtPath; }
        }

        #endregion

        public ImportElementsForm()
        {
            // Creates the controls; until it runs, the control fields are null and cannot be
            // bound.
            InitializeComponent();
        }

        protected override void CustomInitControls()
        {
            // 
            // Error
            // 
            ErrorDbcTextBox.SetDataPath(IMPORT_ELEMENTS.siaError);
            // Each control gets its data path before Connect, and the same order repeats for the
            // other three fields.
            Connect(ErrorDbcTextBox);
            // 
            // LoadDate
            // 
            LoadDateVCLibDateBox.SetDataPath(IMPORT_ELEMENTS.siaLoadDate);
            Connect(LoadDateVCLibDateBox);
            // 
            // UsersVCLibLinkBox
            // 
            UsersVCLibLinkBox.SetDataPath(IMPORT_ELEMENTS.sipUsers);
            Connect(UsersVCLibLinkBox);
            // 
            // FileName
            // 
            FileNameDbcTextBox.SetDataPath(IMPORT_ELEMENTS.siaFileName);
            Connect(FileNameDbcTextBox);
        }

        protected override void Dispose(bool disposing)
        {
            // The null check skips disposal when no component container was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
