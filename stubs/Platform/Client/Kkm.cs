// Stand-in of the host platform (not STOR's code): the cash register client, a plain stand-in of the device that
// keeps shifts and checks in memory, one register per settings object. No KKM server is contacted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using GEst.Common;

namespace VCLib.Client.KkmIntegration
{
    /// <summary>Payment kind of a check; the numbers match STOR's PAYMENT.PaymentTypeRec (the form casts one to the other).</summary>
    public enum PaymentType
    {
        Cash = 0,
        Card = 1,
        MixPayment = 8,
    }

    /// <summary>Kind of check.</summary>
    public enum TypeCheck
    {
        Sale = 0,
        SaleReturn = 1,
        Purchase = 2,
        PurchaseReturn = 3,
    }

    /// <summary>Sign of the calculation method (54-FZ tag 1214).</summary>
    public enum SignMethodCalculation
    {
        FullPrepayment = 1,
        Prepayment = 2,
        Advance = 3,
        FullPayment = 4,
        PartialPaymentAndCredit = 5,
        CreditTransfer = 6,
        CreditPayment = 7,
    }

    /// <summary>Sign of the calculation object (54-FZ tag 1212).</summary>
    public enum SignCalculationObject
    {
        Goods = 1,
        ExciseGoods = 2,
        Work = 3,
        Service = 4,
    }

    /// <summary>State of a command on the register: NewStatus = done, Wait/Processing = still running, Error = refused.</summary>
    public enum Status
    {
        NewStatus = 0,
        Wait = 1,
        Processing = 2,
        Error = 3,
    }

    /// <summary>Marking code of a check line.</summary>
    public class GoodCodeData
    {
        public string BarCode { get; set; }
        public bool ContainsSerialNumber { get; set; }
        public bool AcceptOnBad { get; set; }
    }

    /// <summary>One line of a check.</summary>
    public class Register
    {
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Amount { get; set; }
        public int SignMethodCalculation { get; set; }
        public int SignCalculationObject { get; set; }
        public int CountryOfOrigin { get; set; }
        public GoodCodeData GoodCodeData { get; set; }
    }

    public class RegisterContainer
    {
        public Register Register { get; set; }
    }

    /// <summary>A check to register: its lines, sums and the command id it is kept under.</summary>
    public class PaymentInfo
    {
        public Guid IdCommand { get; set; }
        public List<string> additionalPrintText { get; set; } = new List<string>();
        public int receiptNumber { get; set; }
        public PaymentType paymentType { get; set; }
        public TypeCheck typeCheck { get; set; }
        public decimal cost { get; set; }
        public decimal cashCost { get; set; }
        public List<RegisterContainer> registerContainers { get; set; } = new List<RegisterContainer>();
    }

    /// <summary>A registered check as the register keeps it.</summary>
    public class KkmCheck
    {
        public Guid IdCommand { get; set; }
        public int CheckNumber { get; set; }
        public int SessionNumber { get; set; }
        public DateTime Date { get; set; }
        public int ReceiptNumber { get; set; }
        public PaymentType PaymentType { get; set; }
        public TypeCheck TypeCheck { get; set; }
        public decimal Amount { get; set; }
        public decimal CashAmount { get; set; }
        public List<Register> Registers { get; set; } = new List<Register>();
    }

    /// <summary>The register's answer to a command.</summary>
    public class KkmServerResponse
    {
        public Status Status { get; set; }
        public string Error { get; set; }
        public Guid IdCommand { get; set; }
        public int CheckNumber { get; set; }
        public int SessionNumber { get; set; }
        /// <summary>Open/closed state of the shift after the command.</summary>
        public bool SessionOpen { get; set; }
        /// <summary>Printed text (report lines).</summary>
        public string Slip { get; set; }
        /// <summary>The shift's checks (reports and closing).</summary>
        public List<KkmCheck> Checks { get; set; } = new List<KkmCheck>();
    }

    /// <summary>HTTP answer of the KKM server: status code, its description and the decoded body.</summary>
    public class KkmHttpResponse<T>
    {
        public T Data { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public string StatusDescription { get; set; }
    }

    /// <summary>
    /// Client of one cash register (one settings object). Shifts and checks live in memory for the process's
    /// lifetime: a shift opens and closes, a check registered in an open shift gets the next number and is kept,
    /// a check with no open shift is refused, the report lists the shift's checks.
    /// </summary>
    public class KkmClient
    {
        private sealed class Device
        {
            public readonly object Sync = new object();
            public bool ShiftOpen;
            public int SessionNumber;
            public int LastCheckNumber;
            public DateTime ShiftOpened;
            public string ShiftCashier;
            public readonly List<KkmCheck> ShiftChecks = new List<KkmCheck>();
            /// <summary>Every registered check, by command id, across shifts (status queries).</summary>
            public readonly Dictionary<Guid, KkmCheck> Checks = new Dictionary<Guid, KkmCheck>();
        }

        private static readonly object InstancesSync = new object();
        /// <summary>The registers (shift and checks), one per settings object.</summary>
        private static readonly Dictionary<object, Device> Devices = new Dictionary<object, Device>();

        private readonly Device _device;

        public BaseObject Settings { get; }
        public string Fio { get; }
        public string Inn { get; }

        private KkmClient(Device device, BaseObject settings, string fio, string inn)
        {
            _device = device;
            Settings = settings;
            Fio = fio;
            Inn = inn;
        }

        /// <summary>A client, acting for the given cashier, of the register the settings describe (one register per
        /// settings object, by KkmSettingsID when it has one; clients of the same settings share it).</summary>
        public static KkmClient GetInstance(BaseObject settings, string fio, string inn)
        {
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            object key = SettingsKey(settings);
            lock (InstancesSync)
            {
                Device device;
                if (!Devices.TryGetValue(key, out device))
                {
                    device = new Device();
                    Devices[key] = device;
                }
                return new KkmClient(device, settings, fio, inn);
            }
        }

        /// <summary>
        /// True when a shift is open for this cashier afterwards: an open shift of the same cashier is kept, a closed
        /// one is opened when <paramref name="openIfClosed"/>. False when the shift is open by another cashier or
        /// stays closed.
        /// </summary>
        public bool OpenShift(bool openIfClosed)
        {
            lock (_device.Sync)
            {
                if (_device.ShiftOpen)
                    return string.Equals(_device.ShiftCashier ?? "", Fio ?? "", StringComparison.OrdinalIgnoreCase);
                if (!openIfClosed)
                    return false;
                _device.ShiftOpen = true;
                _device.SessionNumber++;
                _device.LastCheckNumber = 0;
                _device.ShiftOpened = DateTime.Now;
                _device.ShiftCashier = Fio;
                _device.ShiftChecks.Clear();
                return true;
            }
        }

        /// <summary>Closes the open shift; the answer carries the closed shift's report. Error when no shift is open.</summary>
        public KkmHttpResponse<KkmServerResponse> CloseShift()
        {
            lock (_device.Sync)
            {
                if (!_device.ShiftOpen)
                    return Answer(Error("Смена не открыта"));
                KkmServerResponse report = Report();
                _device.ShiftOpen = false;
                _device.ShiftCashier = null;
                report.SessionOpen = false;
                report.Slip = "Закрытие смены\n" + report.Slip;
                return Answer(report);
            }
        }

        /// <summary>X-report: the current shift's checks and totals (the last shift's when closed).</summary>
        public KkmHttpResponse<KkmServerResponse> GetReport()
        {
            lock (_device.Sync)
            {
                return Answer(Report());
            }
        }

        /// <summary>Registers a check in the open shift. The same command id again returns the check kept for it.</summary>
        public KkmHttpResponse<KkmServerResponse> SendRegisterCheckCommandToKkmServer(PaymentInfo paymentInfo)
        {
            if (paymentInfo == null)
                return new KkmHttpResponse<KkmServerResponse> { HttpStatusCode = HttpStatusCode.BadRequest, StatusDescription = "Нет данных чека" };
            lock (_device.Sync)
            {
                KkmCheck kept;
                if (paymentInfo.IdCommand != Guid.Empty && _device.Checks.TryGetValue(paymentInfo.IdCommand, out kept))
                    return Answer(Done(kept));
                if (!_device.ShiftOpen)
                    return Answer(Error("Смена не открыта, чек не зарегистрирован"));
                var lines = (paymentInfo.registerContainers ?? new List<RegisterContainer>())
                    .Where(c => c != null && c.Register != null).Select(c => c.Register).ToList();
                if (lines.Count == 0)
                    return Answer(Error("В чеке нет строк"));

                var check = new KkmCheck
                {
                    IdCommand = paymentInfo.IdCommand == Guid.Empty ? Guid.NewGuid() : paymentInfo.IdCommand,
                    CheckNumber = ++_device.LastCheckNumber,
                    SessionNumber = _device.SessionNumber,
                    Date = DateTime.Now,
                    ReceiptNumber = paymentInfo.receiptNumber,
                    PaymentType = paymentInfo.paymentType,
                    TypeCheck = paymentInfo.typeCheck,
                    Amount = paymentInfo.cost != 0m ? paymentInfo.cost : lines.Sum(r => r.Amount),
                    CashAmount = paymentInfo.cashCost,
                    Registers = lines,
                };
                _device.Checks[check.IdCommand] = check;
                _device.ShiftChecks.Add(check);
                return Answer(Done(check));
            }
        }

        /// <summary>State of the command with this id: done with its check, or an error when the register has none.</summary>
        public KkmHttpResponse<KkmServerResponse> GetStatusOperationFromKkmServer(Guid idCommand)
        {
            lock (_device.Sync)
            {
                KkmCheck kept;
                if (_device.Checks.TryGetValue(idCommand, out kept))
                    return Answer(Done(kept));
                KkmServerResponse error = Error("Команда не найдена");
                error.IdCommand = idCommand;
                return Answer(error);
            }
        }

        /// <summary>Readable state of the register: shift open or closed, its number, cashier and checks.</summary>
        public string GetStringStatusKkm()
        {
            lock (_device.Sync)
            {
                string name = SettingText("KkmName");
                string prefix = string.IsNullOrEmpty(name) ? "ККМ: " : "ККМ " + name + ": ";
                if (_device.ShiftOpen)
                    return string.Format("{0}смена №{1} открыта {2:dd.MM.yyyy HH:mm}, кассир {3}, чеков {4}",
                        prefix, _device.SessionNumber, _device.ShiftOpened, _device.ShiftCashier, _device.ShiftChecks.Count);
                return prefix + (_device.SessionNumber == 0 ? "смена закрыта" : "смена №" + _device.SessionNumber + " закрыта");
            }
        }

        private KkmServerResponse Report()
        {
            var slip = new StringBuilder();
            slip.AppendLine(string.Format("Смена №{0} ({1})", _device.SessionNumber, _device.ShiftOpen ? "открыта" : "закрыта"));
            foreach (KkmCheck c in _device.ShiftChecks)
                slip.AppendLine(string.Format("Чек №{0} {1:dd.MM.yyyy HH:mm} {2} {3:0.00}", c.CheckNumber, c.Date, c.PaymentType, c.Amount));
            slip.AppendLine(string.Format("Итого чеков {0} на {1:0.00}", _device.ShiftChecks.Count, _device.ShiftChecks.Sum(c => c.Amount)));
            return new KkmServerResponse
            {
                Status = Status.NewStatus,
                SessionNumber = _device.SessionNumber,
                SessionOpen = _device.ShiftOpen,
                CheckNumber = _device.LastCheckNumber,
                Checks = _device.ShiftChecks.ToList(),
                Slip = slip.ToString(),
            };
        }

        private KkmServerResponse Done(KkmCheck check)
        {
            return new KkmServerResponse
            {
                Status = Status.NewStatus,
                IdCommand = check.IdCommand,
                CheckNumber = check.CheckNumber,
                SessionNumber = check.SessionNumber,
                SessionOpen = _device.ShiftOpen,
                Checks = new List<KkmCheck> { check },
            };
        }

        private KkmServerResponse Error(string message)
        {
            return new KkmServerResponse
            {
                Status = Status.Error,
                Error = message,
                SessionNumber = _device.SessionNumber,
                SessionOpen = _device.ShiftOpen,
            };
        }

        private static KkmHttpResponse<KkmServerResponse> Answer(KkmServerResponse data)
        {
            return new KkmHttpResponse<KkmServerResponse> { Data = data, HttpStatusCode = HttpStatusCode.OK, StatusDescription = "OK" };
        }

        private string SettingText(string attribute)
        {
            try { return Settings != null && Settings.Fields.Contains(attribute) ? Settings.Fields[attribute].Value?.ToString() : null; }
            catch (Exception) { return null; }
        }

        /// <summary>The settings' KkmSettingsID when set, else the settings object itself (by reference: an unsaved
        /// BaseObject is not Equal to itself).</summary>
        private static object SettingsKey(BaseObject settings)
        {
            try
            {
                object id = settings.Fields.Contains("KkmSettingsID") ? settings.Fields["KkmSettingsID"].Value : null;
                if (id is Guid g && g != Guid.Empty) return g;
            }
            catch (Exception) { }
            return new ObjectReference(settings);
        }

        private sealed class ObjectReference
        {
            private readonly object _target;
            public ObjectReference(object target) { _target = target; }
            public override bool Equals(object obj) => obj is ObjectReference r && ReferenceEquals(r._target, _target);
            public override int GetHashCode() => global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(_target);
        }
    }
}
