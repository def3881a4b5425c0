/*
 * Declares the STOR client data form, which adds nothing to VCLibDataForm beyond a public
 * parameterless constructor with an empty body.
 */
using System.Resources;
using System.Windows.Forms;
using GEst.Common;
using VCLib.Client;
using VCLib.Metadata;
using VCLib.Entities;
using VCLib.Common;
using VCLib.Common.Collections;
using VCLib.WinForms.ViewControllers;
using VCLib.WinForms.Controls;
using GEst.UI.Common;
using GEst.Grid;
using GEst.UI;
using STOR.Entities;
using VCLib.Crypto;
using Newtonsoft.Json;

namespace STOR.Client
{
    public class STORDataForm : VCLibDataForm
    {
        public STORDataForm()
        {
        }
    }
}
