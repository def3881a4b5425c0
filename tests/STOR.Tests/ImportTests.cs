/*
 * Tests the receipt import end to end. A dBase III file is built in memory, written to the temp
 * folder and loaded through the import form's buttons, and the staged rows and the receipt they
 * become are queried back. Dbf makes files of character fields only, each as wide as its longest
 * value but at least 10. The file name, invoice number and series carry a random six-hex-digit key
 * so each run finds only its own rows, and the file is deleted in finally.
 */
using System;
using System.IO;
using System.Linq;
using Path = GEst.Expression.Path;
using System.Text;
using System.Windows.Forms;
using GEst.Client;
using GEst.Common;
using GEst.Expression;
using STOR.Client;
using STOR.Entities;
using VCLib.Common;
using Xunit;
using static STOR.Tests.Ui;

namespace STOR.Tests
{
    public class ImportTests
    {
        /// <summary>A dBase III file of character fields, one record per row.</summary>
        private static byte[] Dbf(string[] fields, params string[][] rows)
        {
            // For the GTIN value of 14 characters the width is 14; for AMOUNT, whose value is "3",
            // it is 10. rows.Max needs at least one row, and every row needs a value for each
            // field.
            var widths = fields.Select((f, i) => Math.Max(10, rows.Max(r => r[i].Length))).ToArray();
            var data = new MemoryStream();
            var w = new BinaryWriter(data);
            // Version byte 3 marks a dBase III file without memo fields.
            w.Write((byte)3);
            // These three bytes fill the header's last-update date.
            w.Write(new byte[] { 126, 1, 1 });
            // Record count as a 32-bit integer, little-endian as BinaryWriter always writes.
            w.Write(rows.Length);
            // Header length: the 32-byte header, one 32-byte descriptor per field and the
            // terminator byte; nine fields give 32 + 288 + 1 = 321.
            w.Write((short)(32 + 32 * fields.Length + 1));
            // Record length: one deletion-flag byte plus all field widths.
            w.Write((short)(1 + widths.Sum()));
            // The rest of the 32-byte header is zero.
            w.Write(new byte[20]);
            for (var i = 0; i < fields.Length; i++)
            {
                // The field name takes 11 zero-padded ASCII bytes, so names must be at most 11
                // characters for the descriptor to stay 32 bytes.
                w.Write(Encoding.ASCII.GetBytes(fields[i].PadRight(11, '\0')));
                // Type C: a character field.
                w.Write((byte)'C');
                w.Write(new byte[4]);
                // The field length is one byte, so widths must stay below 256.
                w.Write((byte)widths[i]);
                // The descriptor totals 11 + 1 + 4 + 1 + 15 = 32 bytes.
                w.Write(new byte[15]);
            }
            // Ends the field descriptors, the extra byte counted in the header length.
            w.Write((byte)0x0D);
            foreach (var row in rows)
            {
                // A space flags each record as not deleted; values follow, padded with spaces to
                // their field widths.
                w.Write((byte)' ');
                for (var i = 0; i < fields.Length; i++)
                    w.Write(Encoding.ASCII.GetBytes(row[i].PadRight(widths[i])));
            }
            // End-of-file marker after the last record.
            w.Write((byte)0x1A);
            return data.ToArray();
        }

        [Fact]
        public void AReceiptFileIsLoadedCheckedAndMadeIntoAReceipt()
        {
            SchemaEntities.RegisterObjectTypes(TestHost.Instance.Client);
            TransferTests.SetCurrentStorage(InvoiceTests.MainStorage);

            // The contract the file names (with its source of financing).
            var key = Guid.NewGuid().ToString("N").Substring(0, 6);
            var contract = InvoiceTests.Contract("GK-" + key);

            // The file goes to the temp folder under a name carrying the key, and finally deletes
            // it.
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "receipt-" + key + ".dbf");
            // One row: number, date, storage, contract number, GTIN, amount 3, price 100, series
            // and expiry date, all stored as text.
            File.WriteAllBytes(file, Dbf(new[] { "NUMBER", "DATE", "STORAGE", "CONTRACT", "GTIN", "AMOUNT", "PRICE", "SERIES", "EXPDATE" },
                new[] { "IN-" + key, "2026-02-01", "1", contract.Number.Value, "04607001234562", "3", "100", "S-" + key, "2030-01-01" }));

            using (var mainForm = TestHost.Instance.CreateMainForm())
            {
                // Lists the forms already open so only those opened by the test are checked and
                // closed.
                var before = FormsHost.OpenForms.Select(o => o.form).ToList();
                try
                {
                    // Импорт-Экспорт › "Загрузка накладных": the file is chosen in the open dialog and loaded.
                    mainForm.Commands.GetCollection("Импорт-Экспорт").First(c => c.Name == "Загрузка накладных").Execute();
                    // The command must open exactly one new form, an ImportInvoiceForm.
                    var form = Assert.IsType<ImportInvoiceForm>(Assert.Single(FormsHost.OpenForms.Select(o => o.form).Except(before)));
                    // Set once the file dialog has been filled, so no later window is treated as a
                    // file dialog.
                    bool chosen = false;
                    var messages = ClosingModals(() => All(form).OfType<Button>().Single(b => b.Name == "ImportInvoiceButton").PerformClick(), window =>
                    {
                        // The open dialog is recognized by an editable combo box, its file name
                        // box, and an accept button; windows without both are not handled.
                        var name = All(window).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                        if (chosen || name == null || window.AcceptButton == null) return false;
                        chosen = true;
                        name.Text = file;
                        // Accepting with the full path typed as the name loads the file.
                        window.AcceptButton.PerformClick();
                        return true;
                    });
                    Assert.True(chosen, "no file dialog");
                    Assert.Empty(messages);

                    // The loaded row is staged as an IMPORT_INVOICE found by its invoice number;
                    // exactly one must exist, and its error text, shown if present, must be empty.
                    var staged = new Query(IMPORT_INVOICE._Entity, new Criterion(new Path(IMPORT_INVOICE.siaInvoiceNumber), new ConstOperand("IN-" + key))).Run().Cast<IMPORT_INVOICE>().ToList();
                    var line = Assert.Single(staged);
                    Assert.True(line.Error.IsEmpty, line.Error.Value);

                    // "Обработать": the staged rows become a receipt on the storage the file names.
                    Assert.Empty(ClosingModals(() => All(form).OfType<Button>().Single(b => b.Name == "RealImpordInvoiceButton").PerformClick()));
                    // Processing must make exactly one receipt with the file's number, on the main
                    // storage, under the contract, with a single item of amount 3 and the file's
                    // series.
                    var receipt = Assert.Single(new Query(STORAGE_INVOICE_ADD._Entity, new Criterion(new Path(STORAGE_INVOICE.siaNumber), new ConstOperand("IN-" + key))).Run().Cast<STORAGE_INVOICE_ADD>());
                    Assert.Equal(InvoiceTests.MainStorage, receipt.Storage.StorageID.Value);
                    Assert.Equal(contract.PrimaryKey, receipt.SupplierContract?.PrimaryKey);
                    var item = Assert.Single(receipt.InvoiceItems.Cast<INVOICE_ITEM>());
                    Assert.Equal(3, item.Amount.Value);
                    Assert.Equal("S-" + key, item.Series.Value);
                }
                finally
                {
                    foreach (var f in FormsHost.OpenForms.Select(o => o.form).Except(before).ToList())
                        FormsHost.Close(f, true);
                    // Deleted after the forms are closed.
                    File.Delete(file);
                }
            }
        }
    }
}
