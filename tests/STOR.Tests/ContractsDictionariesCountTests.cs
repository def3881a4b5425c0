using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using PHARM.Entities;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    /// <summary>Contracts (job 6), supplier applications' sums (job 12), the payment dictionaries (job 5) and the
    /// inventory count (job 13), as the user does them: from the menus, through the lists, forms and their buttons.</summary>
    public class ContractsDictionariesCountTests
    {
        public ContractsDictionariesCountTests()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);
        }

        private static readonly Guid Syringe = new Guid("b6000000-0000-4000-8000-000000000003");

        private static IEnumerable<Command> AllCommands(CommandCollection c) => c.Concat(c.Collections.SelectMany(AllCommands));

        /// <summary>Runs the menu command and gives the list window it opened.</summary>
        private static GEst.UI.ListWindow OpenList(VCLib.Client.MainForm mainForm, string caption)
        {
            AllCommands(mainForm.Commands).Single(c => c.Name == caption).Execute();
            return Application.OpenForms.OfType<GEst.UI.ListWindow>().Single(w => w.Parameters.Caption == caption);
        }

        /// <summary>Text typed into a box and the box left (its OnEdited runs).</summary>
        private static void Type(GEst.UI.DbcTextBox box, string text)
        {
            box.Text = text;
            typeof(Control).GetMethod("OnValidated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
        }

        /// <summary>The OK button of a modal form's window.</summary>
        private static void PressOk(Form window) =>
            window.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "OK").PerformClick();

        [Fact]
        public void AContractPositionTakesItsGoodsFromThePicker()
        {
            var receipt = InvoiceTests.Receipt(2, 1);
            var contract = receipt.SupplierContract;
            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                var list = OpenList(mainForm, "Договоры");
                try
                {
                    // The contract opened from Складской учет › "Договоры".
                    list.List.GoToObject(contract);
                    var open = list.List.ContextCommands.OfType<ProcessCommand>().First(c => c.Purpose == ProcessCommandPurpose.Main || c.Purpose == ProcessCommandPurpose.ViewObject);
                    Assert.Empty(ClosingModals(() => list.List.ExecCommand(open)));
                    var form = Assert.IsType<SupplierContractForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    var shown = (SUPPLIER_CONTRACT)form.Data;

                    // "Добавить" a position: its form, modal; the goods chosen in the picker's list (goods with an
                    // active MNN: not the syringe), 3 boxes at 100, then OK.
                    bool filled = false, done = false, syringeOffered = true;
                    var messages = ClosingModals(() => Find<GEst.UI.DbcListView2>(form, "PreparatListView").AddObject(), window =>
                    {
                        if (window is GEst.UI.ListWindow goods && goods.Parameters.Entity == BILL_OF_GOODS._Entity)
                        {
                            goods.List.GoToObject(BILL_OF_GOODS.GetInstance(Syringe));
                            syringeOffered = goods.List.GetSelectedObjects(false).Count > 0;
                            goods.List.GoToObject(BILL_OF_GOODS.GetInstance(InvoiceTests.Paracetamol));
                            All(goods).OfType<Button>().Single(b => b.Text == "Выбрать").PerformClick();
                            return goods.DialogResult == DialogResult.OK;
                        }
                        var elementForm = window.Controls.OfType<ContractElementsForm>().SingleOrDefault();
                        if (elementForm == null) return false;
                        if (filled) return !done || window.DialogResult == DialogResult.OK;
                        filled = true;
                        // Typed after this tick: the picker's list is a modal window of its own.
                        window.BeginInvoke(new Action(() =>
                        {
                            Find<GEst.UI.VCLibLinkBox>(elementForm, "BillOfGoodsVCLibLinkBox").Pick(null);
                            Type(Find<GEst.UI.STORNumBox>(elementForm, "AmountSTORNumBox"), "3");
                            Type(Find<GEst.UI.STORNumBox>(elementForm, "PriceSTORNumBox"), "100");
                            done = true;
                            PressOk(window);
                        }));
                        return true;
                    });
                    Assert.True(filled, "ContractElementsForm was not shown");
                    Assert.Empty(messages);
                    Assert.False(syringeOffered, "the picker offers goods without an MNN");
                    var element = Assert.Single(shown.ContractElementss.Cast<CONTRACT_ELEMENTS>());
                    Assert.Equal(InvoiceTests.Paracetamol, element.BillOfGoods?.BillOfGoodsID.Value);
                    Assert.Equal(InvoiceTests.Box, element.PackageType?.PackageTypeID.Value);
                    Assert.Equal(300, element.Sum.Value);
                    Assert.True(form.DoSave(), "the contract was not saved");
                }
                finally
                {
                    list.Close();
                    foreach (var f in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(f, true);
                }
            }
        }
    }
}
