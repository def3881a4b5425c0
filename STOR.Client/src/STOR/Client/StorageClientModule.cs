/*
 * Ties the warehouse part of a client application into its command and process framework. At
 * module start it reads feature switches, restores the storage saved in the GUI settings and, when
 * the user has a post, fills toolbars and menus with invoice, application and inventory lists that
 * filter on the CURRENT_STORAGE parameter published by SetStorage. GetProcessKeys and
 * GetNotifyKeys declare the processes the module takes part in. Prepare answers form-opening and
 * storage commands by creating the matching form or running a follow-up process, and Notify adds
 * forms to other handlers' processes after they succeed for this module's context. Initialize must
 * run before InitializeModule because SetStorage reads the holders it looks up, and subclasses
 * supply the storage, user and post filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using GEst.Expression;
using STOR.Entities;
using VCLib.Entities;
using VCLib.Client;
using VCLib.Client.UserInterface;
using VCLib.Common;
using VCLib.Exceptions;

namespace STOR.Client
{
    /// <summary>
    /// Base for the warehouse client module: reads feature switches, builds storage menus and
    /// toolbars, maps entity names to edit forms and handles storage-selection processes.
    /// Subclasses supply the storage, user and post filters.
    /// </summary>
    public abstract class StorageClientModule : ClientModuleBase
    {
        /// <summary>
        /// Given as the Context of the storage reference list and of both remains lists. Notify
        /// compares a process's Context parameter with this value before taking over a list or
        /// form, so other modules' processes are left alone; storages with no Context pass as well.
        /// </summary>
        public const string Context = "Storage";

        /// <summary>
        /// Feature switches shared by every instance. InitializeModule sets them from the features
        /// table, and they stay static so forms can read them without a module reference.
        /// </summary>
        public static bool WriteOff;
        /// <summary>
        /// When set, InitializeModule adds the supplier-application list under the 'Заявки' menu
        /// and puts the current-storage criterion on its hidden filter; when clear, that list is
        /// not built at all.
        /// </summary>
        public static bool SupplierApplication;
        public static bool Supervisor;
        public static bool UseFullTextSearchForPreparat;
        /// <summary>
        /// When set, the 'Уничтожение' submenu with the destruction invoice and act lists is built
        /// inside the invoices collection.
        /// </summary>
        public static bool DestructionInvoice;
        /// <summary>
        /// Controls only whether the cash-operations button is placed on the 'ТулбарДляКассы'
        /// toolbar; the OpenCashTransactions process key is registered whenever a post is set,
        /// whatever this switch holds.
        /// </summary>
        public static bool CashMachine;
        /// <summary>
        /// Marking scheme loaded once in InitializeModule and passed to the invoice forms. It stays
        /// null when the query finds no row, so those forms get null.
        /// </summary>
        public static MARK_SCHEMES ms = null;

        public static ComponentKey Key = new ComponentKey("STOR", "StorageClientModule");

        /// <summary>
        /// Component through which SetStorage publishes CURRENT_STORAGE and CURRENT_STORAGE_MARK_ID
        /// and sends them to the server; it is null until Initialize runs.
        /// </summary>
        private ComponentInfo _parameterHolder;
        /// <summary>
        /// Component that SetStorage asks for the STORAGE object matching a Guid, both at startup
        /// and when the user picks a storage.
        /// </summary>
        private ComponentInfo _storageHolder;

        /// <summary>
        /// Adds the abstract filter criteria to c in place instead of returning new criteria.
        /// StartStorage is passed through for the implementation to use.
        /// </summary>
        public abstract void GetFilterOnIsP(Criteria c, bool StartStorage);
        /// <summary>
        /// Returns new criteria, unlike GetFilterOnIsP and GetFilterOnUserOrg, which add to the
        /// criteria they are given.
        /// </summary>
        public abstract Criteria GetFilterOnStorageForContract();
        /// <summary>
        /// Adds the user-organisation criteria to c in place, in the same way as GetFilterOnIsP.
        /// </summary>
        public abstract void GetFilterOnUserOrg(Criteria c);

        public abstract bool CanEditStorage(STORAGE s, BASE_USERS u);
        /// <summary>
        /// Its result becomes the hidden filter of the 'Склады' reference list for
        /// LocalConfiguration.CurrentUser; it is asked once per InitializeModule, so the filter is
        /// fixed for that run.
        /// </summary>
        public abstract Criteria GetStorageFilter(BASE_USERS u);

        public abstract void FillParametrsForRVMessageProcess(STORAGE_INVOICE_FOR_MEDICAL_USE inv, Process p);

        public abstract Criteria GetPostFilter(STORAGE stor);
        public abstract Criteria GetMolFilter();

        /// <summary>
        /// The holders are looked up once here. SetStorage dereferences both, so Initialize must
        /// run before InitializeModule.
        /// </summary>
        public override void Initialize(ComponentInfo info)
        {
            base.Initialize(info);
            // Looked up by the key of GEst.Common.Holders.ParametersHolder, while SetStorage later
            // reaches the same component as GEst.Client.Holders.ParameterHolder through Get<T>.
            _parameterHolder = info.Provider.GetComponentInfo(GEst.Common.Holders.ParametersHolder.Key);
            _storageHolder = info.Provider.GetComponentInfo(StorageHolder.Key);
        }

        /// <summary>
        /// Sets the static switches first, since the menu code below reads WriteOff,
        /// SupplierApplication, DestructionInvoice and CashMachine. Then it builds the
        /// post-dependent toolbars and menus, and last it adds the reference lists and loads the
        /// marking scheme, which happen with or without a post.
        /// </summary>
        public override void InitializeModule(CommandCollection commands, Hashtable features)
        {
            // A feature counts as on when its key exists in the table with any non-null value. A
            // missing key reads as null and turns it off.
            UseFullTextSearchForPreparat = features["UseFullTextSearchForPreparat"] != null;
            WriteOff = features["WriteOff"] != null;
            SupplierApplication = features["SupplierApplication"] != null;
            Supervisor = features["Supervisor"] != null;
            DestructionInvoice = features["DestructionInvoice"] != null;
            CashMachine = features["CashMachine"] != null;
            // Every storage menu and toolbar needs a post set for the user. Without one only the
            // reference lists and the marking-scheme lookup below are set up.
            if (LocalConfiguration.CurrentPost != null)
            {
                // Restores the storage chosen in an earlier session. The value is used only if it
                // comes back as a Guid, so a missing or corrupt setting leaves no current storage.
                object guiConfig = MainForm.Form.GetGuiConfig("STOR.Client.Storage", typeof(Guid));
                // GetGuiConfig returns object, so the is-check guards the unboxing: casting a
                // value of any other type to Guid would throw InvalidCastException.
                if (guiConfig != null && guiConfig is Guid)
                {
                    // A null process makes SetStorage quietly ignore a stored storage the holder
                    // no longer has, so startup does not throw.
                    SetStorage((Guid)guiConfig, null);
                }

                // Collections are addressed by their caption strings. Both buttons here run
                // processes that GetProcessKeys registers by name, OpenStorage and OpenRemains,
                // and Prepare handles both only when a storage is current.
                CommandCollection toolbar = commands.GetCollection("ТулбарДляСклада");
                toolbar.AddToToolBar(new ProcessCommand("Склад", "OpenStorage"), "STOR.Client",
                                     "STOR.Client.Resources.Storage.ico", CommandDisplayStyle.ImageOnly);
                // The remains button shows only its icon; the caption string is passed to
                // ProcessCommand with the process name OpenRemains.
                toolbar.AddToToolBar(new ProcessCommand("Товарные запасы", "OpenRemains"), "STOR.Client",
                    "STOR.Client.Resources.Remains1.ico", CommandDisplayStyle.ImageOnly);
                if (CashMachine)
                {
                    // The cash toolbar is a separate collection from the storage toolbar, so the
                    // cash button appears only there.
                    CommandCollection cashMachineToolBar = commands.GetCollection("ТулбарДляКассы");
                    cashMachineToolBar.AddToToolBar(new ProcessCommand("Кассовые операции", "OpenCashTransactions"), "STOR.Client", "STOR.Client.Resources.CashMachine.ico", CommandDisplayStyle.ImageOnly);
                }

                // The 'Установить склад' entry under 'Настройки' runs ChoiceStorage, which is the
                // interactive way to change the current storage and save the choice for the next
                // start.
                commands.GetCollectionForMenu("Настройки").AddToMenu(new ProcessCommand("Установить склад", "ChoiceStorage"));

                // wrCol is the root storage-accounting menu. Invoices, applications and inventory
                // documents each get a submenu under it, and collection is the invoices submenu
                // used by the transfer, write-off and destruction lists.
                CommandCollection wrCol = commands.GetCollection("Складской учет");
                CommandCollection collection = wrCol.GetCollection("Накладные");
                // The cast to Collection<Command> lets RootCommand items be added with the plain
                // Add; it throws InvalidCastException if the returned collection has another
                // runtime type.
                Collection<Command> receiveInvoices =
                    (Collection<Command>)collection.GetCollection("Приход");

                // p and hidden are reused across the blocks below, but each list gets a freshly
                // built parameters object, so commands already added keep their own captions and
                // filters.
                StandardListFormParameters p;
                Criteria hidden;
                // year is 1 January and month is the first day of the current month, both by local
                // configuration time. For example, a date of 17 March 2021 gives 01.01.2021 and
                // 01.03.2021.
                DateTime year = new DateTime(LocalConfiguration.GetDateTime().Year, 1, 1);
                DateTime month = new DateTime(LocalConfiguration.GetDateTime().Year, LocalConfiguration.GetDateTime().Month, 1);
                {
                    // The preferred filter limits these lists to invoices dated in the current
                    // calendar year. It is a default the user may change, unlike the hidden
                    // filter.
                    Criteria c = new Criteria();
                    // The compared year is a constant taken when the menu is built, so a session
                    // that runs past 31 December keeps filtering on the old year until the module
                    // starts again.
                    c.Add(new Criterion(
                              new DatePart(VCLib.SDProcessing.DatePartEnum.Year, STORAGE_INVOICE.siaDate),
                              new ConstOperand(LocalConfiguration.GetDateTime().Year)));
                    // c1 is the hidden filter, which the user cannot remove. Its two criteria are
                    // ANDed, so this list shows only invoices of the current storage that are in
                    // the New state.
                    Criteria c1 = new Criteria();
                    // Each hidden filter is tied to the CURRENT_STORAGE parameter, which
                    // SetStorage sets, so switching storage changes the contents of the lists.
                    c1.Add(new Criterion(new Path(STORAGE_INVOICE.sipStorage),
                                                     new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    c1.Add(new Criterion(new Path(STORAGE_INVOICE.sichState),
                                                     new ChoiceOperand((int)InvoiceState.New, "STOR.STORAGE_INVOICE", "State")));

                    // Both receipt lists open STORAGE_INVOICE_ADD, whose edit form Prepare builds
                    // as InvoiceAddForm, and differ only in caption and in the state they match.
                    p = new StandardListFormParameters
                            {
                                Caption = "Непроведенные",
                                Entity = "STOR.STORAGE_INVOICE_ADD",
                                StyleType = "COLOR_TYPE",

                                HiddenFilterLexem = c1,
                                PreferedFilterLexem = c,
                                MultiSelect = true, 
                                PreviewForm = typeof(StorageInvoiceGroupedItemForm)
                            };
                    // CreateOpenListCommand wraps p in an open-list command, and each RootCommand
                    // is appended in order, so 'Непроведенные' comes before 'Проведенные' in the
                    // 'Приход' submenu.
                    receiveInvoices.Add(RootCommand.CreateForAction(
                       ProcessCommand.CreateOpenListCommand(p)));
                    // c1 is rebuilt rather than changed because the first parameters object still
                    // holds the earlier criteria.
                    c1 = new Criteria();
                    c1.Add(new Criterion(new Path(STORAGE_INVOICE.sipStorage),
                                                        new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    // Only the state operand differs from the first list: Active instead of New.
                    c1.Add(new Criterion(new Path(STORAGE_INVOICE.sichState),
                                                    new ChoiceOperand((int)InvoiceState.Active, "STOR.STORAGE_INVOICE", "State")));
                    p = new StandardListFormParameters
                            {
                                Caption = "Проведенные",
                                Entity = "STOR.STORAGE_INVOICE_ADD",
                                StyleType = "COLOR_TYPE",

                                HiddenFilterLexem = c1,
                                PreferedFilterLexem = c,
                                MultiSelect = true, 
                                PreviewForm = typeof(StorageInvoiceGroupedItemForm)
                            };
                    receiveInvoices.Add(RootCommand.CreateForAction(
                        ProcessCommand.CreateOpenListCommand(p)));
                }
                {
                    // Shared as the preferred filter by every invoice list in this block.
                    Criteria c = new Criteria();
                    c.Add(new Criterion(
                              new DatePart(VCLib.SDProcessing.DatePartEnum.Year, STORAGE_INVOICE.siaDate),
                              new ConstOperand(LocalConfiguration.GetDateTime().Year)));
                    Criteria c1 = new Criteria();
                    // Incoming transfers match on the consumer side of the current storage and
                    // show only active invoices. The "IncomingInvoice" context sends their opening
                    // to ProcessInvoice in Prepare instead of to an edit form.
                    c1.Add(new Criterion(new Path(INVOICE_WRITE_OFF_BETWEEN_STORAGE.sipConsumer),
                                                        new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    // This state criterion names 'STOR.STORAGE_INVOICE_ADD' as the choice source,
                    // where the other invoice lists name 'STOR.STORAGE_INVOICE'; the compared
                    // value is InvoiceState.Active in both cases.
                    c1.Add(new Criterion(
                              new Path(STORAGE_INVOICE.sichState),
                              new ChoiceOperand((int)InvoiceState.Active, "STOR.STORAGE_INVOICE_ADD", "State")));
                    // COLOR_TYPE2 is used only by this incoming-transfer list; every other styled
                    // list here uses COLOR_TYPE.
                    p = new StandardListFormParameters
                            {
                                Context = "IncomingInvoice",
                                Caption = "Прием из другого склада",
                                Entity = "STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE",
                                StyleType = "COLOR_TYPE2",
                                HiddenFilterLexem = c1,
                                PreferedFilterLexem = c,
                                MultiSelect = true, 
                                PreviewForm = typeof(StorageInvoiceGroupedItemForm)
                            };
                    // The transfer lists go straight into the 'Накладные' collection rather than
                    // into a submenu of it.
                    collection.Add(RootCommand.CreateForAction(
                       ProcessCommand.CreateOpenListCommand(p)));
                    c1 = new Criteria();
                    // Outgoing transfers are filtered only by sender storage, so invoices in every
                    // state appear.
                    c1.Add(new Criterion(new Path(STORAGE_INVOICE.sipStorage),
                                                   new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    // This list sets no Context, so opening a transfer from it reaches the else
                    // branch in Prepare and builds InvoiceBetweenStorageForm instead of running
                    // ProcessInvoice.
                    p = new StandardListFormParameters
                            {
                                Caption = "Передача на другой склад",
                                Entity = "STOR.INVOICE_WRITE_OFF_BETWEEN_STORAGE",
                                StyleType = "COLOR_TYPE",
                                HiddenFilterLexem = c1,
                                PreferedFilterLexem = c,
                                MultiSelect = true, 
                                PreviewForm = typeof(StorageInvoiceGroupedItemForm)
                            };
                    collection.Add(RootCommand.CreateForAction(
                       ProcessCommand.CreateOpenListCommand(p)));

                    // The write-off list is built only with the WriteOff feature, though its edit
                    // form, InvoiceWriteOffForm, is registered in GetProcessKeys whenever a post
                    // is set.
                    if (WriteOff)
                    {
                        p = new StandardListFormParameters
                                {
                                    Caption = "Списание",
                                    Entity = "STOR.INVOICE_WRITE_OFF",
                                    StyleType = "COLOR_TYPE",
                                };
                        // Lists are shown only for the current storage.
                        hidden = new Criteria();
                        hidden.Add(new Criterion(new Path(STORAGE_INVOICE.sipStorage), new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        p.HiddenFilterLexem = hidden;
                        // c is one object shared by the transfer, write-off and destruction lists
                        // of this block, so a change made to it would show in all of them.
                        p.PreferedFilterLexem = c;
                        p.MultiSelect = true;
                        p.PreviewForm = typeof(StorageInvoiceGroupedItemForm);

                        collection.Add(RootCommand.CreateForAction(
                           ProcessCommand.CreateOpenListCommand(p)));
                    }
                    if (DestructionInvoice)
                    {
                        // Both destruction lists sit in an 'Уничтожение' submenu inside the
                        // invoices collection, fetched with the same Collection<Command> cast as
                        // 'Приход'.
                        Collection<Command> destructionInvoices =
                            (Collection<Command>)collection.GetCollection("Уничтожение");
                        p = new StandardListFormParameters
                                {
                                    Caption = "Накладная передачи на уничтожение ЛС",
                                    Entity = "STOR.INVOICE_OF_DESTRUCTION",
                                    StyleType = "COLOR_TYPE",
                                };
                        hidden = new Criteria();
                        hidden.Add(new Criterion(new Path(STORAGE_INVOICE.sipStorage),
                                                        new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        // This list keeps destruction invoices whose criterion matches an
                        // ACT_OF_DESTRUCTION object operand. The act list below uses the same
                        // criterion with the extra true flag and adds the active state.
                        hidden.Add(new Criterion(new Path(INVOICE_OF_DESTRUCTION.silActOfDestruction),
                                                         new BaseObjectOperand("STOR.ACT_OF_DESTRUCTION")));
                        p.HiddenFilterLexem = hidden;
                        p.PreferedFilterLexem = c;
                        p.MultiSelect = true;
                        p.PreviewForm = typeof(StorageInvoiceGroupedItemForm);

                        destructionInvoices.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(p)));

                        p = new StandardListFormParameters
                                {
                                    Caption = "Акт уничтожения ЛС",
                                    Entity = "STOR.INVOICE_OF_DESTRUCTION",
                                    StyleType = "COLOR_TYPE",
                                };
                        hidden = new Criteria();
                        hidden.Add(new Criterion(new Path(STORAGE_INVOICE.sipStorage),
                                                        new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        hidden.Add(new Criterion(new Path(STORAGE_INVOICE.sichState),
                                                         new ChoiceOperand((int)InvoiceState.Active, "STOR.STORAGE_INVOICE", "State")));
                        hidden.Add(new Criterion(new Path(INVOICE_OF_DESTRUCTION.silActOfDestruction),
                                                         new BaseObjectOperand("STOR.ACT_OF_DESTRUCTION"), true));
                        p.HiddenFilterLexem = hidden;
                        p.PreferedFilterLexem = c;
                        p.MultiSelect = true;
                        p.PreviewForm = typeof(StorageInvoiceGroupedItemForm);

                        destructionInvoices.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(p)));
                    }
                }
                {
                    // 'Заявки' holds the supplier-application list when that feature is on, then
                    // the incoming and outgoing storage-application lists, each with a 'Закрытые'
                    // list in a submenu of the same caption.
                    CommandCollection supInvCol = wrCol.GetCollection("Заявки");

                    // Hidden filter for supplier applications dated from 1 January of this year.
                    // It gets the storage criterion only when the feature is on, and is then
                    // replaced for storage applications.
                    hidden = new Criteria();
                    hidden.Add(new Criterion(new Path(SUPPLIER_APPLICATION.siaDate), new ConstOperand(year),
                                                    CriterionOperator.MoreOrEqual));

                    // The preferred bound starts at the first of the current month, so by default
                    // the list opens on this month while the hidden bound still allows earlier
                    // dates of the year. For example, on 17 March 2021 the hidden filter is
                    // siaDate ≥ 01.01.2021 and the preferred one is siaDate ≥ 01.03.2021.
                    Criteria preferable = new Criteria();
                    preferable.Add(new Criterion(new Path(SUPPLIER_APPLICATION.siaDate),
                        new ConstOperand(month), CriterionOperator.MoreOrEqual));

                    if (SupplierApplication)
                    {
                        // Supplier applications use no Context and no StyleType, so they open
                        // through the SUPPLIER_APPLICATION case in Prepare.
                        p = new StandardListFormParameters
                        {
                            Caption = "Заявки поставщику",
                            Entity = "STOR.SUPPLIER_APPLICATION"
                        };

                        hidden.Add(new Criterion(new Path(SUPPLIER_APPLICATION.sipStorage), new ParamHolderParam(new StepString("CURRENT_STORAGE"))));

                        p.HiddenFilterLexem = hidden;
                        p.PreferedFilterLexem = preferable;
                        p.MultiSelect = true;

                        supInvCol.Add(RootCommand.CreateForAction(
                               ProcessCommand.CreateOpenListCommand(p)));
                    }

                    hidden = new Criteria();
                    hidden.Add(new Criterion(new Path(STORAGE_APPLICATION.siaDate), new ConstOperand(year),
                                               CriterionOperator.MoreOrEqual));
                    // preferable is shared by all four storage-application lists below, so each
                    // opens on the current month by default.
                    preferable = new Criteria();
                    preferable.Add(new Criterion(new Path(STORAGE_APPLICATION.siaDate),
                                               new ConstOperand(month), CriterionOperator.MoreOrEqual));

                    // Incoming applications are those where the current storage is the supplier
                    // and the status is NewByOtherStorage.
                    p = new StandardListFormParameters
                    {
                        Caption = "Входящие",
                        Entity = "STOR.STORAGE_APPLICATION",
                        Context = "IncomingApplication",
                        StyleType = "COLOR_TYPE"
                    };
                    Criteria hidden1 = new Criteria();
                    hidden1.Add(new Criterion(new Path(STORAGE_APPLICATION.sipSupplier), new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    hidden1.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus), new ChoiceOperand((int)StorageApplicationStatus.NewByOtherStorage, "STOR.STORAGE_APPLICATION", "Status")));

                    p.HiddenFilterLexem = hidden1;
                    p.PreferedFilterLexem = preferable;
                    p.MultiSelect = true;

                    supInvCol.Add(RootCommand.CreateForAction(
                       ProcessCommand.CreateOpenListCommand(p)));

                        // Closed incoming applications go in a submenu of the same name. Canceled,
                        // StornoFromRecipient and Closed are joined with OR, and that group is
                        // ANDed with the supplier filter.
                        CommandCollection cc = supInvCol.GetCollection("Входящие");
                        // The closed lists carry no StyleType, unlike the open incoming and
                        // outgoing lists above them.
                        p = new StandardListFormParameters
                                {
                                    Caption = "Закрытые",
                                    Entity = "STOR.STORAGE_APPLICATION",
                                    Context = "IncomingApplication"
                                };
                        hidden1 = new Criteria();
                        hidden1.Add(new Criterion(new Path(STORAGE_APPLICATION.sipSupplier),
                                                        new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        Criteria hidden2 = new Criteria(ConditionType.Or);
                        hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus),
                                                       new ChoiceOperand((int)StorageApplicationStatus.Canceled, "STOR.STORAGE_APPLICATION", "Status")));
                        hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus),
                                                       new ChoiceOperand((int)StorageApplicationStatus.StornoFromRecipient, "STOR.STORAGE_APPLICATION", "Status")));
                        hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus),
                                                       new ChoiceOperand((int)StorageApplicationStatus.Closed, "STOR.STORAGE_APPLICATION", "Status")));
                        hidden1.Add(hidden2);

                        p.HiddenFilterLexem = hidden1;
                        p.PreferedFilterLexem = preferable;
                        p.MultiSelect = true;

                        cc.Add(RootCommand.CreateForAction(
                           ProcessCommand.CreateOpenListCommand(p)));

                    // Outgoing applications are those where the current storage is the requester,
                    // in New, NewByOtherStorage or Accepted status.
                    p = new StandardListFormParameters
                    {
                        Caption = "Исходящие",
                        Entity = "STOR.STORAGE_APPLICATION",
                        Context = "OutcomingApplication",
                        StyleType = "COLOR_TYPE"
                    };
                    // hidden1 and hidden2 are built anew because the closed-incoming list still
                    // holds the objects assigned to it before.
                    hidden1 = new Criteria();
                    hidden1.Add(new Criterion(new Path(STORAGE_APPLICATION.sipStorage), new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    // This OR group lists an application while its status is New,
                    // NewByOtherStorage or Accepted; the closed list below takes Canceled,
                    // StornoFromRecipient and Closed.
                    hidden2 = new Criteria(ConditionType.Or);
                    hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus), new ChoiceOperand((int)StorageApplicationStatus.New, "STOR.STORAGE_APPLICATION", "Status")));
                    hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus), new ChoiceOperand((int)StorageApplicationStatus.NewByOtherStorage, "STOR.STORAGE_APPLICATION", "Status")));
                    hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus), new ChoiceOperand((int)StorageApplicationStatus.Accepted, "STOR.STORAGE_APPLICATION", "Status")));
                    hidden1.Add(hidden2);

                    p.HiddenFilterLexem = hidden1;
                    p.PreferedFilterLexem = preferable;
                    p.MultiSelect = true;

                    supInvCol.Add(RootCommand.CreateForAction(
                       ProcessCommand.CreateOpenListCommand(p)));

                        // The closed outgoing list differs from the closed incoming one only by
                        // matching the requesting storage, sipStorage, instead of the supplier.
                        cc = supInvCol.GetCollection("Исходящие");
                        p = new StandardListFormParameters
                        {
                            Caption = "Закрытые",
                            Entity = "STOR.STORAGE_APPLICATION",
                            Context = "OutcomingApplication"
                        };
                        hidden1 = new Criteria();
                        hidden1.Add(new Criterion(new Path(STORAGE_APPLICATION.sipStorage),
                                                        new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        hidden2 = new Criteria(ConditionType.Or);
                        hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus),
                                                       new ChoiceOperand((int)StorageApplicationStatus.Canceled, "STOR.STORAGE_APPLICATION", "Status")));
                        hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus),
                                                       new ChoiceOperand((int)StorageApplicationStatus.StornoFromRecipient, "STOR.STORAGE_APPLICATION", "Status")));
                        hidden2.Add(new Criterion(new Path(STORAGE_APPLICATION.sichStatus),
                                                       new ChoiceOperand((int)StorageApplicationStatus.Closed, "STOR.STORAGE_APPLICATION", "Status")));
                        hidden1.Add(hidden2);

                        p.HiddenFilterLexem = hidden1;
                        p.PreferedFilterLexem = preferable;
                        p.MultiSelect = true;

                        cc.Add(RootCommand.CreateForAction(
                           ProcessCommand.CreateOpenListCommand(p)));
                }
                {
                    CommandCollection inventoryCollection = wrCol.GetCollection("Документы инвентаризации");

                    // Both criteria are ANDed in the preferred filter. The month bound is the
                    // stricter one, so in effect it keeps documents from the current month.
                    Criteria prefered = new Criteria();
                    hidden = new Criteria();
                    hidden.Add(new Criterion(new Path(INVENTORY_DOCUMENT.sipStorage),  new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                    // For example, on 17 March 2021 the two bounds are siaDate ≥ 01.03.2021 and
                    // siaDate ≥ 01.01.2021, and any date passing the first also passes the second.
                    prefered.Add(new Criterion(new Path(INVENTORY_DOCUMENT.siaDate), new ConstOperand(month), CriterionOperator.MoreOrEqual));
                    prefered.Add(new Criterion(new Path(INVENTORY_DOCUMENT.siaDate), new ConstOperand(year), CriterionOperator.MoreOrEqual));
                                
                    // Three lists of one entity that differ only by caption and status: Open,
                    // Canceled and Close.
                    p = new StandardListFormParameters
                                    {
                                        Caption = "Открытые",
                                        Entity = "STOR.INVENTORY_DOCUMENT"
                                    };
                    // Each status list wraps the shared storage criteria in a new Criteria, so the
                    // status criteria never build up on the shared object.
                    Criteria hidden2 = new Criteria();
                    hidden2.Add(hidden);
                    hidden2.Add(new Criterion(new Path(INVENTORY_DOCUMENT.sichStatus), new ChoiceOperand((int)InventoryDocumentStatus.Open, "STOR.INVENTORY_DOCUMENT", "Status")));
                    p.HiddenFilterLexem = hidden2;
                    p.PreferedFilterLexem = prefered;
                    p.MultiSelect = true;
                    inventoryCollection.Add(RootCommand.CreateForAction(
                        ProcessCommand.CreateOpenListCommand(p)));


                    // Same shape as the open list, with the status operand changed; prefered is
                    // shared by all three lists.
                    p = new StandardListFormParameters
                            {
                                Caption = "Закрытые",
                                Entity = "STOR.INVENTORY_DOCUMENT"
                            };
                    hidden2 = new Criteria();
                    hidden2.Add(hidden);
                    // The list captioned "Закрытые" selects the Canceled status, while the one
                    // captioned "Проведенные" selects Close.
                    hidden2.Add(new Criterion(new Path(INVENTORY_DOCUMENT.sichStatus), new ChoiceOperand((int)InventoryDocumentStatus.Canceled, "STOR.INVENTORY_DOCUMENT", "Status")));
                    p.HiddenFilterLexem = hidden2;
                    p.PreferedFilterLexem = prefered;
                    p.MultiSelect = true;
                    inventoryCollection.Add(RootCommand.CreateForAction(
                        ProcessCommand.CreateOpenListCommand(p)));

                    p = new StandardListFormParameters
                    {
                        Caption = "Проведенные",
                        Entity = "STOR.INVENTORY_DOCUMENT"
                    };

                    hidden2 = new Criteria();
                    hidden2.Add(hidden);
                    hidden2.Add(new Criterion(new Path(INVENTORY_DOCUMENT.sichStatus), new ChoiceOperand((int)InventoryDocumentStatus.Close, "STOR.INVENTORY_DOCUMENT", "Status")));
                    p.HiddenFilterLexem = hidden2;
                    p.PreferedFilterLexem = prefered;
                    p.MultiSelect = true;

                    inventoryCollection.Add(RootCommand.CreateForAction(
                       ProcessCommand.CreateOpenListCommand(p)));
                }
            }
            else
            {
                // A message box rather than an exception, so the method goes on to add the
                // reference lists and load the marking scheme.
                MessageBox.Show(
                    "Для корректного использования модуля работы со складом \r\n у пользователя должно быть установлено материально ответственное лицо!",
                    "StorageClientModule");
            }
            
            StandardListFormParameters loadParameters;
            // The reference lists below are added even when no post is set.
            System.Collections.ObjectModel.Collection<GEst.Common.Command> orgsColl = (System.Collections.ObjectModel.Collection<GEst.Common.Command>)commands.GetCollection("Справочники").GetCollection("Организации");
            loadParameters = new StandardListFormParameters();
            loadParameters.Caption = "Склады";
            loadParameters.Entity = "STOR.STORAGE";
            // With Context set to this module's value, Notify can recognise storages opened from
            // this list and build StorageForm for them.
            loadParameters.Context = Context;
            // Which storages the current user may see is decided by the subclass.
            loadParameters.HiddenFilterLexem = GetStorageFilter(LocalConfiguration.CurrentUser);
            orgsColl.Add(RootCommand.CreateForAction(
                ProcessCommand.CreateOpenListCommand(loadParameters)));

            loadParameters = new StandardListFormParameters();
            // The supplier and issue-place lists get no hidden filter and no Context.
            loadParameters.Caption = "Поставщики";
            loadParameters.Entity = "STOR.GOODS_SUPPLIER";
            orgsColl.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(loadParameters)));

            loadParameters = new StandardListFormParameters();
            loadParameters.Caption = "Место выдачи товара";
            loadParameters.Entity = "STOR.ISSUE_PLACE";
            orgsColl.Add(RootCommand.CreateForAction(ProcessCommand.CreateOpenListCommand(loadParameters)));
            // Loads the marking scheme with code 10531 along with its name, code, type and parent
            // scheme name. If nothing matches, ms keeps its previous value.
            Query q = new Query(MARK_SCHEMES._Entity);
            q.ReturnAttributes = new PathsCollection();
            q.ReturnAttributes.Add(MARK_SCHEMES.siaName);
            q.ReturnAttributes.Add(MARK_SCHEMES.siaCode);
            q.ReturnAttributes.Add(MARK_SCHEMES.sichSchemaType);
            q.ReturnAttributes.Add(new Path(MARK_SCHEMES.sipMarkSchemes, MARK_SCHEMES.siaName));
            q.Condition = new Criterion(MARK_SCHEMES.siaCode, new ConstOperand(10531));
            QueryResult result = q.Run();
            // Only the first row is used when several match, and the cast assumes the query
            // returns MARK_SCHEMES objects, as its entity name asks.
            if (result.Count > 0)
            {
                ms = (MARK_SCHEMES)result[0];
            }
        }

        /// <summary>
        /// Clears only four of the six feature switches. DestructionInvoice, CashMachine and ms
        /// keep their values.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            // These switches go back to false so a later start without the features leaves them
            // off.
            UseFullTextSearchForPreparat = false;
            WriteOff = false;
            SupplierApplication = false;
            Supervisor = false;
        }

        public override List<ProcessKey> GetProcessKeys()
        {
            // Starts from the base keys and appends; each key pairs a process name with an entity
            // class name, or names a process alone.
            List<ProcessKey> result = base.GetProcessKeys();
            // Like the menus, these process keys are registered only when a post is set. Without
            // one, only the supplier, storage and post forms can be opened.
            if (LocalConfiguration.CurrentPost != null)
            {
                // Form-procedure keys for the entities whose edit forms Prepare builds in its
                // first branch.
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, CONSUMER.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SUPPLIER.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, STORAGE_REST_ON_DAY.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, STORAGE_INVOICE_ADD.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, INVOICE_ITEM.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, INVOICE_WRITE_OFF_BETWEEN_STORAGE.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, INVOICE_OF_DESTRUCTION.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, ACT_OF_DESTRUCTION.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, REMAINS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, INVOICE_WRITE_OFF.sigClassName));
                // Keys without an entity match the commands handled by name in Prepare:
                // ChoiceStorage, OpenStorage, OpenRemains, OpenGroupRemains and
                // OpenCashTransactions.
                result.Add(new ProcessKey("ChoiceStorage"));
                result.Add(new ProcessKey("OpenStorage"));
                // ProcessInvoice is keyed to the transfer entity because Prepare runs it with a
                // transfer as its object from the IncomingInvoice case.
                result.Add(new ProcessKey("ProcessInvoice", INVOICE_WRITE_OFF_BETWEEN_STORAGE.sigClassName));
                result.Add(new ProcessKey("OpenRemains"));
                result.Add(new ProcessKey("OpenGroupRemains"));
                result.Add(new ProcessKey("OpenCashTransactions"));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, DEFECT_STORAGE_INVOICE.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, INVENTORY_DOCUMENT.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, INVENTORY_ELEMENTS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SUPPLIER_CONTRACT.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, CONTRACT_ELEMENTS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, STORAGE_APPLICATION.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, ISSUE_PLACE.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SUPPLIER_APPLICATION.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SUPPLIER_APPLICATION_ITEMS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, GROUPED_INVOICE_ITEM.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, GROUPED_REMAINS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SCANNED_INVENTORY_ELEMENTS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, KKM_SETTINGS.sigClassName));
                result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, PAYMENT.sigClassName));
                // Also a notify key: the two remains commands run this process with their list
                // parameters, and Notify then builds the form for it.
                result.Add(new ProcessKey("RemainsExtraUserSearches"));
            }
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, GOODS_SUPPLIER.sigClassName));
            // Prepare has no STORAGE case; storage forms are built in Notify, which also accepts
            // storages with no Context.
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, STORAGE.sigClassName));
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, POST.sigClassName));
            return result;
        }

        /// <summary>
        /// Dispatches on process.Name. The form procedure picks an edit form from the entity name
        /// of process.Object, and the named commands act on the current storage. Each branch sets
        /// SendOnServer to false, since all this work happens in the client.
        /// </summary>
        public override void Prepare(Process process, ProcessOutput processOutput)
        {
            switch (process.Name)
            {
                case ObjectCommandFactory.FormProcedureName:
                    // The process object is expected to be a BaseObject; its Description.Name
                    // selects the form below.
                    BaseObject o = (BaseObject)process.Object;
                    // Stays null for entities with no case in the switch, and then no form process
                    // is added.
                    GEst.UI.Common.IForm form = null;
                    // Context tells apart list variants of one entity; for example,
                    // "IncomingInvoice" makes a transfer open through ProcessInvoice.
                    string context = process.GetParameter("Context") as string;
                    // The optional MARK_MESSAGE parameter reaches the invoice forms together with
                    // the cached marking scheme.
                    MARK_MESSAGE message = process.GetParameterValue("MARK_MESSAGE") != null ? (MARK_MESSAGE)process.GetParameterValue("MARK_MESSAGE") : null;
                    switch (o.Description.Name)
                    {
                        case STORAGE_REST_ON_DAY.sigClassName:
                            form = new StorageRestOnDayForm();
                            break;
                        case INVOICE_WRITE_OFF.sigClassName:
                            // Invoice forms receive the optional message and the cached ms, which
                            // is whatever InitializeModule last loaded.
                            form = new InvoiceWriteOffForm(message, ms);
                            break;
                        case INVOICE_OF_DESTRUCTION.sigClassName:
                            form = new InvoiceOfDestructionForm(message, ms);
                            break;
                        case ACT_OF_DESTRUCTION.sigClassName:
                            form = new ActOfDestructionForm();
                            break;
                        case STORAGE_INVOICE_ADD.sigClassName:
                            form = new InvoiceAddForm(message, ms);
                            break;
                        case INVOICE_ITEM.sigClassName:
                            // An existing item is fetched first, with its invoice links and
                            // element fields, so the checks below see stored values.
                            INVOICE_ITEM ii = (INVOICE_ITEM)o;
                            if (!ii.IsNew)
                            {
                                ii.FetchAttributes = new PathsCollection();
                                ii.FetchAttributes.Add(INVOICE_ITEM.sipStorageInvoice);
                                ii.FetchAttributes.Add(INVOICE_ITEM.sipStorageInvoiceAdd);
                                ii.FetchAttributes.Add(ELEMENT.siaExpirationDate);
                                ii.FetchAttributes.Add(ELEMENT.siaSeries);

                                ii.FetchAttributes.Add(ELEMENT.siaAmount);
                                ii.FetchAttributes.Add(ELEMENT.siaTotalApplicationCount);
                                ii.Fetch(false);
                            }
                            // The second argument is false only for items of a destruction
                            // invoice.
                            form = new InvoiceItemForm(process.GetParameterValue("ListSgtins") as Dictionary<string, STOR.Client.StorageInvoicePreviewForm.SgtinsItemListItem>, !(ii.StorageInvoice is INVOICE_OF_DESTRUCTION));
                            form.Data = o;
                            form.SchemaComponent = this;
                            // A new item on a destruction invoice gets its destruction info
                            // created and linked back to the item once, before the form opens.
                            if (ii.StorageInvoice is INVOICE_OF_DESTRUCTION && ii.IsNew && ii.DestructionItemInfo == null)
                            {
                                ii.DestructionItemInfo = DESTRUCTION_ITEM_INFO.GetInstance(true, ii.Apartment);
                                ii.DestructionItemInfo.InvoiceItem = ii;
                            }
                            // A new item gets its number and receipt link filled in here; an
                            // existing one goes to the else branch, where its amount is checked.
                            if (o.IsNew)
                            {
                                // A new item with no number gets the count of items loaded for its
                                // invoice. For example, 3 loaded items gives number 3. The form is
                                // marked dirty so the number is saved.
                                if (ii.OrdinalNumber.IsNull)
                                {
                                    ii.StorageInvoice.FetchAttributes = new PathsCollection();
                                    ii.StorageInvoice.FetchAttributes.Add(new Path(STORAGE_INVOICE.sicInvoiceItems));
                                    ii.StorageInvoice.Fetch(false);
                                    // The count is read after the fetch, so it reflects the items
                                    // the invoice holds at that moment.
                                    ii.OrdinalNumber.Value = ii.StorageInvoice.InvoiceItems.Count;
                                    form.SetDirty();
                                }
                                // For receipts the item keeps StorageInvoice and StorageInvoiceAdd
                                // pointing at the same invoice.
                                if (ii.StorageInvoice is STOR.Entities.STORAGE_INVOICE_ADD)
                                {
                                    if (ii.StorageInvoiceAdd == null)
                                    {
                                        // The missing link is filled from StorageInvoice, and
                                        // SetDirty marks the form so the link is saved.
                                        ii.StorageInvoiceAdd = (STORAGE_INVOICE_ADD)ii.StorageInvoice;
                                        form.SetDirty();
                                    }
                                    else
                                    {
                                        // A new item whose receipt link points to another invoice
                                        // is rejected, so it cannot belong to two receipts.
                                        if (!STORAGE_INVOICE.Equals(ii.StorageInvoice, ii.StorageInvoiceAdd))
                                        {
                                            throw new ClientInformationException("У элемента не верно указана накладная прихода!");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (ii.StorageInvoice is STOR.Entities.STORAGE_INVOICE_ADD)
                                {
                                    if (ii.StorageInvoiceAdd == null)
                                    {
                                        ii.StorageInvoiceAdd = (STORAGE_INVOICE_ADD)ii.StorageInvoice;
                                        // Existing receipt items get a missing receipt link filled
                                        // in the same way.
                                        form.SetDirty();
                                    }
                                    // On an existing receipt item a zero or missing amount also
                                    // clears the expiry date, series and application count, so
                                    // none of them are kept without an amount.
                                    if (ii.Amount.IsNull || (ii.Amount.Value == 0))
                                    {
                                        // Setting Amount to null as well turns a stored zero into
                                        // null. For example, an item saved with amount 0 and
                                        // series S opens with amount, expiry date, series and
                                        // application count all empty, and the form dirty.
                                        ii.Amount.IsNull = true;
                                        ii.ExpirationDate.IsNull = true;
                                        ii.Series.IsNull = true;
                                        ii.TotalApplicationCount.IsNull = true;

                                        form.SetDirty();
                                    }
                                }
                            }
                            break;
                        case INVOICE_WRITE_OFF_BETWEEN_STORAGE.sigClassName:
                            if (context == "IncomingInvoice")
                            {
                                // No form is made here, so form stays null and the process opens
                                // only what ProcessInvoice opens.
                                new Process("ProcessInvoice", o).Run();
                            }
                            else
                            {
                                // The 'as' cast yields null when the Application parameter is
                                // missing or holds another type, and that null is passed on to the
                                // form.
                                form = new InvoiceBetweenStorageForm(process.GetParameterValue("Application") as STOR.Entities.STORAGE_APPLICATION, message, ms);
                            }
                            break;
                        case GOODS_SUPPLIER.sigClassName:
                            form = new GoodsSupplierForm();
                            break;
                        // This case matches on the entity's _Entity constant instead of
                        // sigClassName.
                        case PAYMENT_TYPE._Entity:
                            form = new PaymentTypeForm();
                            break;
                        case POST.sigClassName:
                            form = new PostForm();
                            break;
                        case REMAINS.sigClassName:
                            form = new RemainsForm();
                            break;
                        case DEFECT_STORAGE_INVOICE.sigClassName:
                            form = new DefectStorageInvoiceForm();
                            break;
                        case INVENTORY_DOCUMENT.sigClassName:
                            form = new InventoryDocumentForm();
                            break;
                        case INVENTORY_ELEMENTS.sigClassName:
                            form = new InventoryElementsForm();
                            break;
                        case SCANNED_INVENTORY_ELEMENTS.sigClassName:
                            form = new ScannedInventoryElementsForm();
                            break;
                        case ISSUE_PLACE.sigClassName:
                            form = new IssuePlaceForm();
                            break;
                        case CONSUMER.sigClassName:
                            form = new ConsumerForm();
                            break;
                        case SUPPLIER.sigClassName:
                            form = new SupplierForm();
                            break;
                        case SUPPLIER_APPLICATION.sigClassName:
                            form = new SupplierApplicationForm();
                            break;
                        case SUPPLIER_APPLICATION_ITEMS.sigClassName:
                            form = new SupplierApplicationItemsForm();
                            break;
                        case STORAGE_APPLICATION.sigClassName:
                            form = new StorageApplicationForm();
                            break;
                        case GROUPED_INVOICE_ITEM.sigClassName:
                            form = new GroupedInvoiceItemForm();
                            break;
                        case GROUPED_REMAINS.sigClassName:
                            form = new GroupedRemainsForm();
                            break;
                        case KKM_SETTINGS.sigClassName:
                            form = new KkmSettingsForm();
                            break;
                        case PAYMENT.sigClassName:
                            form = new PaymentForm();
                            break;
                    }
                    // Each form made in the switch gets the object and this module, and is added
                    // as a child form-procedure process of the current process.
                    if (form != null)
                    {
                        form.Data = o;
                        form.SchemaComponent = this;
                        process.Add(new Process(ObjectCommandFactory.FormProcedureName, form));
                    }
                    // Form opening is handled on the client only and never sent to the server.
                    process.SendOnServer = false;
                    break;
                // Lets the user pick the current storage from those linked to them, then
                // publishes, saves and announces the choice.
                case "ChoiceStorage":
                    process.SendOnServer = false;
                    StandardListFormParameters p = new StandardListFormParameters();
                    // Single selection, and the list is opened modally, so at most one storage
                    // comes back.
                    p.MultiSelect = false;
                    p.Entity = STORAGE.sigClassName;
                    p.AutoSelectNewObject = true;
                    p.Caption = "Выберите склад";
                    Criteria c = new Criteria();
                    // Offers only storages that have a USER_STORAGE_LINK to the current user.
                    CriterionChildExists criteria = new CriterionChildExists();
                    criteria.Path = new Path(STORAGE.sicUserStorageLinks);
                    criteria.EntityName = USER_STORAGE_LINK._Entity;
                    criteria.Condition = new Criterion(new Path(USER_STORAGE_LINK.sipUsers),
                                                       new BaseObjectOperand(LocalConfiguration.CurrentUser));
                    c.Add(criteria);
                    p.HiddenFilterLexem = c;
                    // A null result, or one that is not a STORAGE, leaves the current storage
                    // unchanged.
                    STORAGE st = GEst.Processes.UI.OpenListProcess.OpenListModal(p) as STORAGE;
                    if (st != null)
                    {
                        // The chosen storage becomes current and is saved for the next start.
                        // Passing the process makes SetStorage throw if the holder lacks the
                        // storage.
                        SetStorage(st.StorageID.Value, process);
                        // Saved under the same key InitializeModule reads at the next start, after
                        // SetStorage has accepted the storage.
                        MainForm.Form.SetGuiConfig("STOR.Client.Storage", st.StorageID.Value);
                        ChangeMainFormName();
                        // When the marking module is loaded, changing storage runs MarkLogout for
                        // the storage.
                        if (MarkClientModule.IsLoaded())
                        {
                            new Process("MarkLogout", LocalConfiguration.Storage).Run();
                        }
                    }
                    break;
                case "OpenStorage":
                    process.SendOnServer = false;
                    // Needs a current storage; without one the user gets an information exception
                    // instead of an empty form.
                    if (LocalConfiguration.Storage != null)
                    {
                        GEst.Processes.UI.OpenFormProcess.Run(LocalConfiguration.Storage);
                    }
                    else
                    {
                        throw new ClientInformationException("У пользователя не установлен склад");
                    }
                    break;
                case "OpenCashTransactions":
                    process.SendOnServer = false;
                    if (LocalConfiguration.Storage != null)
                    {
                        // The cash form gets this module as its schema component, like the edit
                        // forms built in the form branch.
                        GEst.Processes.UI.OpenFormProcess.Run(new CashTransactionsForm { SchemaComponent = this });
                    }
                    else
                    {
                        throw new ClientInformationException("У пользователя не установлен склад");
                    }
                    break;
                case "ProcessInvoice":
                    process.SendOnServer = false;
                    // The 'as' cast makes any object that is not a transfer pass through without
                    // effect.
                    INVOICE_WRITE_OFF_BETWEEN_STORAGE inv = process.Object as INVOICE_WRITE_OFF_BETWEEN_STORAGE;
                    if (inv != null)
                    {
                        inv.FetchAttributes = new PathsCollection();
                        inv.FetchAttributes.Add(INVOICE_WRITE_OFF_BETWEEN_STORAGE.silStorageInvoiceAdd);
                        // Uses the receipt already linked to the transfer. Otherwise the
                        // CreateInvoiceAdd process creates one, and its result is read by the
                        // process key.
                        inv.Fetch();
                        STOR.Entities.STORAGE_INVOICE_ADD invAdd = null;
                        if (inv.StorageInvoiceAdd != null)
                        {
                            invAdd = inv.StorageInvoiceAdd;
                        }
                        else
                        {
                            Process pr = new Process("CreateInvoiceAdd", inv);
                            // The Run result is indexed by the process itself to get its output;
                            // the cast throws if that output is not a STORAGE_INVOICE_ADD.
                            invAdd = (STORAGE_INVOICE_ADD)pr.Run()[pr];
                        }
                        // A null receipt opens nothing.
                        if (invAdd != null)
                        {
                            GEst.Processes.UI.OpenFormProcess.Run(invAdd);
                        }
                    }
                    break;
                case "OpenRemains":
                    process.SendOnServer = false;
                    if (LocalConfiguration.Storage != null)
                    {
                        // Each storage id gives its own form ID, for example "Rem" followed by the
                        // storage Guid.
                        StandardListFormParameters pkp = new StandardListFormParameters();
                        pkp.Caption = "Товарные запасы";
                        // The form ID includes the storage id, so each storage keeps a separate
                        // remains window.
                        pkp.FormID = "Rem" + LocalConfiguration.Storage.StorageID.Value.ToString();
                        pkp.Entity = "STOR.REMAINS";
                        pkp.SaveListState = false;
                        pkp.MultiSelect = true;
                        pkp.StyleType = "COLOR_TYPE";
                        Criteria pkc = new Criteria();
                        // Shows only positive remains for the current storage. The list opens
                        // through RemainsExtraUserSearches, which Notify turns into a form.
                        pkc.Add(new Criterion(new Path(REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.MoreThan));
                        pkc.Add(new Criterion(new Path(REMAINS.sipStorage), new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        pkp.HiddenFilterLexem = pkc;
                        pkp.Context = Context;
                        Process pkpKP = new Process("RemainsExtraUserSearches", pkp);
                        // The Context parameter is what Notify compares with this module's Context
                        // before building the remains form.
                        pkpKP.SetParameterValue("Context", Context);
                        pkpKP.Run();
                    }
                    else
                    {
                        throw new ClientInformationException("У пользователя не установлен склад");
                    }
                    break;
                // Same steps as OpenRemains for GROUPED_REMAINS, with a "GrRem" form ID prefix and
                // positive amounts only.
                case "OpenGroupRemains":
                {
                    process.SendOnServer = false;
                    if (LocalConfiguration.Storage != null)
                    {
                        StandardListFormParameters pkp = new StandardListFormParameters();
                        pkp.Caption = "Группированые товарные запасы";
                        pkp.FormID = "GrRem" + LocalConfiguration.Storage.StorageID.Value.ToString();
                        pkp.Entity = "STOR.GROUPED_REMAINS";
                        pkp.SaveListState = false;
                        pkp.MultiSelect = true;
                        pkp.StyleType = "COLOR_TYPE";
                        Criteria pkc = new Criteria();
                        pkc.Add(new Criterion(new Path(GROUPED_REMAINS.siaAmount), new ConstOperand(0), CriterionOperator.MoreThan));
                        pkc.Add(new Criterion(new Path(GROUPED_REMAINS.sipStorage), new ParamHolderParam(new StepString("CURRENT_STORAGE"))));
                        pkp.HiddenFilterLexem = pkc;
                        pkp.Context = Context;
                        Process pkpKP = new Process("RemainsExtraUserSearches", pkp);
                        pkpKP.SetParameterValue("Context", Context);
                        pkpKP.Run();
                    }
                    else
                    {
                        throw new ClientInformationException("У пользователя не установлен склад");
                    }
                    break;
                }
            }
        }

        public override List<ProcessKey> GetNotifyKeys()
        {
            // Notify has branches for the contract, contract element, storage and remains-search
            // keys; CONSUMER and SUPPLIER forms are made in Prepare.
            List<ProcessKey> result = base.GetNotifyKeys();
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, CONSUMER.sigClassName));
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SUPPLIER.sigClassName));
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, SUPPLIER_CONTRACT.sigClassName));
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, CONTRACT_ELEMENTS.sigClassName));
            result.Add(new ProcessKey(ObjectCommandFactory.FormProcedureName, STORAGE.sigClassName));
            result.Add(new ProcessKey("RemainsExtraUserSearches"));
            return result;
        }

        public override void Notify(NotifyStage stage, Process process, ProcessOutput processOutput)
        {
            // Reacts only after the process has succeeded, and only for its own Context, so other
            // modules' lists and forms are not taken over.
            if (stage == NotifyStage.Success)
            {
                string context = process.GetParameter("Context") as string;
                switch (process.Name)
                {
                    case "RemainsExtraUserSearches":
                        if (context == Context)
                        {
                            // Once this module takes over the search process, it stays on the
                            // client.
                            process.SendOnServer = false;
                            StandardListFormParameters stf = process.Object as StandardListFormParameters;
                            if (stf != null)
                            {
                                // The filter list is initialised from the list parameters that
                                // OpenRemains or OpenGroupRemains built.
                                UserFiltersList sss = new UserFiltersList();
                                sss.Initialize(stf);
                                // Plain remains open in OpenRemainsForm, while grouped remains are
                                // shown as the filter list itself.
                                if (stf.Entity == "STOR.REMAINS")
                                {
                                    OpenRemainsForm pp = new OpenRemainsForm(sss);
                                    process.Add(new Process(ObjectCommandFactory.FormProcedureName, pp));
                                }
                                else
                                {
                                    process.Add(new Process(ObjectCommandFactory.FormProcedureName, sss));
                                }
                            }
                        }
                        break;
                    case ObjectCommandFactory.FormProcedureName:
                        // Unlike Prepare, this branch checks the object type first, since it runs
                        // for processes started by other handlers.
                        if (process.Object is BaseObject)
                        {
                            BaseObject o = (BaseObject)process.Object;
                            GEst.UI.Common.IForm form = null;
                            switch (o.Description.Name)
                            {
                                case SUPPLIER_CONTRACT.sigClassName:
                                // Supplementary agreements open in the same SupplierContractForm
                                // as contracts.
                                case SUPPLEMENTARY_AGREEMENT._Entity:
                                    if (context == Context)
                                    {
                                        form = new SupplierContractForm();
                                    }
                                    break;
                                case CONTRACT_ELEMENTS.sigClassName:
                                    if (context == Context)
                                    {
                                        CONTRACT_ELEMENTS con = (CONTRACT_ELEMENTS)o;
                                        // The contract's abbreviation is fetched so a new element
                                        // can copy it when it has none.
                                        con.FetchAttributes = new PathsCollection(
                                            new Path(CONTRACT_ELEMENTS.sipSupplierContract, SUPPLIER_CONTRACT.sipSupplierContractAbr));
                                        con.Fetch(false);
                                        // Copied only for a new element that has no abbreviation;
                                        // an existing element keeps its own.
                                        if (con.IsNew && (con.SupplierContractAbr == null))
                                        {
                                            con.SupplierContractAbr = con.SupplierContract.SupplierContractAbr;
                                        }
                                        form = new ContractElementsForm();
                                    }
                                    break;
                                case STORAGE.sigClassName:
                                    // Storages also open here when no context is given.
                                    if (context == Context || string.IsNullOrEmpty(context))
                                    {
                                        form = new StorageForm();
                                    }
                                    break;
                            }
                            if (form != null)
                            {
                                form.Data = o;
                                form.SchemaComponent = this;
                                process.Add(new Process(ObjectCommandFactory.FormProcedureName, form));
                                // SendOnServer is turned off only when this module adds a form, so
                                // processes it does not handle keep their setting.
                                process.SendOnServer = false;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Publishes the storage as the local parameters CURRENT_STORAGE and
        /// CURRENT_STORAGE_MARK_ID and sends them to the server. If the holder does not return the
        /// storage, nothing changes, and it throws only when called from a user process.
        /// </summary>
        private void SetStorage(Guid s, Process proc)
        {
            STORAGE sto = _storageHolder.Get<StorageHolder>().GetValue(s, true);
            if (sto != null)
            {
                // Both local parameters are set before one send, so the server gets the storage id
                // and its mark id together; the mark id is read from MarkID.Value of the held
                // storage.
                _parameterHolder.Get<GEst.Client.Holders.ParameterHolder>().
                    SetLocalParameter("CURRENT_STORAGE", new ConstOperand(s));
                _parameterHolder.Get<GEst.Client.Holders.ParameterHolder>().
                    SetLocalParameter("CURRENT_STORAGE_MARK_ID", new ConstOperand(sto.MarkID.Value));
                _parameterHolder.Get<GEst.Client.Holders.ParameterHolder>().SendLocalParametersToServer(true);
            }
            else if (proc != null)
            {
                // Only ChoiceStorage passes a process here; the startup call in InitializeModule
                // passes null and so never reaches this throw.
                throw new ClientInformationException("Данный склад отсутствует в холдере, перезапустите клиента программы!");
            }
        }

        /// <summary>
        /// Called after a storage is chosen. The base version does nothing.
        /// </summary>
        public virtual void ChangeMainFormName()
        {

        }
    }
}
