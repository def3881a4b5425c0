/*
 * Requests documents from a remote marking service through the "GetDocuments" process, shows the
 * stored MARK_MESSAGE records in an embedded list, and turns a chosen message into an invoice or
 * hands it back to a caller. The parameter dictionary from the constructor switches between
 * standalone use and picker mode. When it is non-null, CustomInitControls and RefreshData lock the
 * filter controls, the first RefreshData sends a request at once, and the action button returns
 * the selected message through Data instead of building an invoice. DocsButton_Click builds the
 * request packet from the controls, may page through the remaining records, and then refreshes the
 * list with filters from SetListFilter, which gets its status code from GetMessageStatus.
 * CreateObjButton_Click re-fetches the selected message and passes it to CreateObj, which picks a
 * contract through GetContract before running the invoice-creation process.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GEst.Common;
using GEst.Common.UI;
using MessageBox = GEst.Common.UI.MessageBox;
using MessageBoxIcon = GEst.Common.UI.MessageBoxIcon;
using GEst.UI;
using GEst.UI.Common;
using GEst.UI.Helpers;
using GEst.Processes.UI;
using GEst.Expression;
using GEst.Processes;
using VCLib.Client;
using VCLib.Common;
using STOR.Entities;


#pragma warning disable 612

namespace STOR.Client
{
    public partial class DocumentsForm : STORDataForm
    {
        //==================================================================================================================================
        //Класс реализует форму выборо документов из МДЛП
        //==================================================================================================================================
        /// <summary>
        /// Полученный из списка документ
        /// </summary>
        private MARK_MESSAGE Document;
        /// <summary>
        /// Пераметры вызова формы
        /// </summary>
        private Dictionary<String,Object> Param;
        /// <summary>
        /// Признак первого обновления формы
        /// </summary>
        private bool firstRefresh = true;

        /// <summary>
        /// инициализация класса параметрами открытия
        /// </summary>
        /// <param name="par"></param>
        public DocumentsForm(Dictionary<String, Object> par)
        {
            // The dictionary is kept as given. Null selects standalone mode; any non-null
            // dictionary, even an empty one, selects picker mode with locked filters and an
            // automatic first request.
            this.Param = par;
            InitializeComponent();
        }

        /// <summary>
        /// Переопределяем метод установки данных
        /// </summary>
        public override object Data
        {
            // Document stays null until the user confirms a link in CreateObjButton_Click, so a
            // caller reading Data after the form closes gets either the chosen message or null.
            get
            {
                return Document;
            }
            set
            {
                // The setter casts directly: null is accepted, but a value that is not a
                // MARK_MESSAGE throws InvalidCastException.
                Document=(MARK_MESSAGE)value;
            }
        }

        /// <summary>
        /// переопределяем метод инициализации компонент
        /// </summary>
        protected override void CustomInitControls()
        {
            //заполняем пораметры запроса документов
            //1. Схема документа
            SchemaLinkBox.Entity = "STOR.MARK_SCHEMES";
            // The code attribute is fetched because DocsButton_Click reads sch.Code.Value as the
            // request's doc_type.
            SchemaLinkBox.FetchAttributes =  new PathsCollection();
            SchemaLinkBox.FetchAttributes.Add(MARK_SCHEMES.siaName);
            SchemaLinkBox.FetchAttributes.Add(MARK_SCHEMES.siaCode);
            //2. Отправитель / получатель
            SenderLinkBox.Entity = "STOR.STORAGE";
            // MarkID is fetched because DocsButton_Click sends the selected storage's MarkID as
            // sender_id or receiver_id.
            SenderLinkBox.FetchAttributes = new PathsCollection();
            SenderLinkBox.FetchAttributes.Add(STORAGE.siaName);
            SenderLinkBox.FetchAttributes.Add(STORAGE.siaMark);
            SenderLinkBox.FetchAttributes.Add(STORAGE.siaMarkID);
            // These two criteria on MarkID and the Mark flag restrict which storages the lookup
            // offers. SenderCheckBox_CheckedChanged rebuilds this same filter when the user
            // switches back from suppliers.
            Criteria c = new Criteria();
            c.Add(new Criterion(new Path(STORAGE.siaMarkID), new ConstOperand((ConstOperand)null), true));
            c.Add(new Criterion(STORAGE.siaMark, new ConstOperand(true)));
            SenderLinkBox.HiddenFilter = c;
            //3. тип запроса
            RequestTypeСomboBox.SelectedIndex = 0;
            //4. Количество записей
            CountNumBox.Text = "100";
            //5. Порядковый номер
            OrderNumBox.Text = "0";
            //6. Статус запроса
            StatusComboBox.SelectedIndex = 5;
            //Если параметры страницы существуют, то устанавливаем соответствующие значения
            if (Param != null)
            {
                // Reused as the out target of each TryGetValue below; each key is optional and a
                // missing key leaves its control at the default set above.
                Object o;
                //Запрет на изменение 
                SchemaLinkBox.ForceReadOnly = true;
                // RefreshData repeats these six settings after base.RefreshData, so the locked
                // state is applied again on every refresh.
                SenderLinkBox.ForceReadOnly = true;
                RequestTypeСomboBox.Enabled = false;
                StatusComboBox.Enabled = false;
                StartDateDateTimePicker.Enabled = false;
                EndDateDateTimePicker.Enabled = false;
                //выставлеям в поля формы соответственные значения
                if (Param.TryGetValue("schema",out o))
                { 
                    // The "as" cast means a value of another type under "schema" is ignored and
                    // the lookup stays empty.
                    MARK_SCHEMES msch=o as MARK_SCHEMES;
                    if (msch != null)
                    {
                        SchemaLinkBox.SelectedObject = msch;
                    }
                }
                // As with "schema", a value that is not a STORAGE is ignored and the sender lookup
                // stays empty.
                if (Param.TryGetValue("storage", out o))
                {
                    STORAGE st = o as STORAGE;
                    if (st != null)
                    {
                        SenderLinkBox.SelectedObject = st;
                    }
                }
                // Unlike the other keys, "date" is unboxed directly. A missing key is skipped, but
                // a value that is not a DateTime throws.
                if (Param.TryGetValue("date", out o))
                {
                    DateTime d=(DateTime)o;
                    // Checking the picker makes the date count both as the request's start_date
                    // and as the lower bound in SetListFilter.
                    StartDateDateTimePicker.Checked = true;
                    StartDateDateTimePicker.Value = d;
                }
                if (Param.TryGetValue("requestType", out o))
                {
                    // The value must be a boxed int, 0 for incoming and 1 for outgoing. Setting
                    // SelectedIndex raises RequestTypeСomboBox_SelectedIndexChanged, which sets
                    // the ticket checkbox to match.
                    RequestTypeСomboBox.SelectedIndex =(int)o;
                }                 
            }
            //Настраиваем зобразжение найденных объектов
            StandardListFormParameters slp = new StandardListFormParameters();
            // The list shows locally stored MARK_MESSAGE records, single-select with a filter bar;
            // DocsButton_Click refreshes it after each request.
            slp.Entity = "STOR.MARK_MESSAGE";
            slp.Context = "FindDocContext"; //Название конфигуратора картинок
            slp.CheckBoxes = false; //Без чек-боксов
            slp.ShowFilterBar = true; //Показываем фильтр
            slp.MultiSelect = false; //Один документ
            //Скрытый фильтр для того, что-бы хранить информацию только о документах получателей / отправителей текущего склада
            Criteria cr1 = new Criteria(ConditionType.Or);
            // Both criteria compare against the current storage's MarkID and are joined by Or, so
            // only messages where this storage is sender or receiver are listed. DocsButton_Click
            // replaces this hidden filter, or removes it when AllPlaceCheckBox is checked.
            cr1.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(LocalConfiguration.Storage.MarkID.Value)));
            cr1.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(LocalConfiguration.Storage.MarkID.Value)));
            slp.HiddenFilterLexem = cr1;
            //подключаемый фильтр - формируем отдельной процедурой
            slp.PreferedFilterLexem = SetListFilter();
            //Необходимые атрибуты, собственно сообщение, код в системе, ковд схемы
            slp.FetchAttributes = new PathsCollection();
            // ObjId is fetched because CreateObjButton_Click treats a non-null ObjId as an already
            // processed message. The schema code chooses the branch in CreateObj.
            slp.FetchAttributes.Add(MARK_MESSAGE.siaMessage);
            slp.FetchAttributes.Add(MARK_MESSAGE.siaObjId);
            slp.FetchAttributes.Add(new Path(MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode));
            // DocsButton_Click later resets this list's hidden and preferred filters and refreshes
            // it.
            DocsStandardListForm.Initialize(slp, false);

        }

        /// <summary>
        /// Меняем заголовок формы
        /// </summary>
        public override string Caption
        {
            get
            {
                // A fixed caption; it does not change between standalone and picker mode.
                return "Документы из МДЛП";
            }
        }

        /// <summary>
        /// Переопределяем метод выбора текущей записи
        /// </summary>
        public override void RefreshData()
        {
            //сделаем видимой опцию обратного запроса документов вне зависимости от включеной галочки
            AllPlaceCheckBox.Visible = AdministratorClientModule.IsLoaded();
            //то же самое с циклической загрузкой
            CyclicLoadingCheckBox.Visible = AdministratorClientModule.IsLoaded();
            //и запрос с квитанцией
            TiketСheckBox.Visible = AdministratorClientModule.IsLoaded();
            //измняем кнопку выбора объекта-основания
            CreateObjButton.Text = Param == null ? "Создать накладную" : "Связать выбранный документ с накладной";
            // The three administrator-only checkboxes above are visible only when
            // AdministratorClientModule.IsLoaded() returns true. Their visibility is recomputed on
            // every refresh, before the base refresh runs.
            base.RefreshData();
            // Picker mode locks the same six filter controls that CustomInitControls locked, so
            // the caller's schema, storage, date and request type cannot be changed.
            if (Param != null)
            {
                //Запрет на изменение 
                SchemaLinkBox.ForceReadOnly = true;
                SenderLinkBox.ForceReadOnly = true;
                RequestTypeСomboBox.Enabled = false;
                StatusComboBox.Enabled = false;
                StartDateDateTimePicker.Enabled = false;
                EndDateDateTimePicker.Enabled = false;
            }
            //Если это первый вызов формы, то сразу запрашиваем данные с сервера
            if (firstRefresh && Param != null)
            {
                // The flag is cleared before the request, so the automatic fetch runs once per
                // form instance however many refreshes follow. In standalone mode the flag is
                // never cleared and requests wait for the button.
                firstRefresh = false;
                // The click handler is called directly with this form as sender; the handler does
                // not use its arguments.
                DocsButton_Click(this, new EventArgs());
            }

        }

        /// <summary>
        /// Validates the paging fields, builds a RequestDocuments packet from the filter controls,
        /// runs "GetDocuments" (plus follow-up pages in cyclic mode), then reapplies the list
        /// filters and refreshes the list. Each validation failure shows a message and returns
        /// before any request is sent.
        /// </summary>
        private void DocsButton_Click(object sender, EventArgs e)
        {
            //Сначала проверим, для чего запрощиваем документы
            if (LocalConfiguration.Storage == null || LocalConfiguration.Storage.MarkID.IsNull)
            {
                // Every later step reads LocalConfiguration.Storage.MarkID, so the handler stops
                // here when the storage or its MarkID is missing.
                MessageBox.Show("Не указан склад или код маркировки у склада!", "Получение документов из МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            //Задача: запросить документы в соответствии с параметрами на вкладке
            STOR.MarkServiceType.RequestDocuments packData = new STOR.MarkServiceType.RequestDocuments();
            // Filter fields not assigned below keep whatever default the DocFilter type gives
            // them.
            packData.filter = new STOR.MarkServiceType.DocFilter();
            //Значения параметров для запроса
            //Порядковый номер
            int iTmp = 0;
            // An empty box means start from 0. Text that does not parse, such as "1a", aborts; a
            // negative number parses and is passed on unchanged.
            if (!String.IsNullOrEmpty(OrderNumBox.Text) && !int.TryParse(OrderNumBox.Text, out iTmp))
            {
                MessageBox.Show("Не верно указанно поле \"Запросить с\"", "Заполнение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            packData.start_from = iTmp;
            //количество записей
            int iTmpEt = 100;
            // An empty box means 100 and a parse failure aborts. Only the upper bound is checked:
            // 100 passes, 101 is rejected, and 0 or negative values go through.
            if (!String.IsNullOrEmpty(CountNumBox.Text) && !int.TryParse(CountNumBox.Text, out iTmpEt))
            {
                MessageBox.Show("Не верно указанно поле \"Количество записей\"", "Заполнение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (iTmpEt > 100)
            {
                MessageBox.Show("Не верно указанно поле \"Количество записей\". Максимум 100 записей!", "Заполнение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // iTmp and iTmpEt are kept after this point because the paging arithmetic below uses
            // them.
            packData.count = iTmpEt;
            //Условия поиска
            //Тип документа
            if (SchemaLinkBox.SelectedObject != null)
            {
                MARK_SCHEMES sch = (MARK_SCHEMES)SchemaLinkBox.SelectedObject;
                // The selected schema's code becomes doc_type; with no schema chosen, no document
                // type is set.
                packData.filter.doc_type = sch.Code.Value;
            }
            //статус запроса
            if (StatusComboBox.SelectedItem != null)
            {
                // The box is a drop-down list set to index 5 at start, so a status is normally
                // sent. The index is converted by MarkServiceType.DocumentInfo.GetDocStatusEnumEn,
                // which is separate from GetMessageStatus, the mapping used for the local list.
                packData.filter.doc_status = MarkServiceType.DocumentInfo.GetDocStatusEnumEn(StatusComboBox.SelectedIndex);
            }
            //Даты начала запроса
            if (StartDateDateTimePicker.Checked)
            {
                // The request carries the picker's full time of day as text, while SetListFilter
                // cuts the same value to midnight for the local list.
                packData.filter.start_date = StartDateDateTimePicker.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            //Даты окончания запроса
            if (EndDateDateTimePicker.Checked)
            {
                // The end date is also sent with its time of day; the local list instead extends
                // it to the following midnight.
                packData.filter.end_date = EndDateDateTimePicker.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }
            //Выбор отправителя / получателя. 
            //Если у нас открыта форма для выбора документа и надо выбрать входящие документы, то отбираем только по текущему складу
            if (this.Param != null)
            {
                // In picker mode the receiver is always the current storage. A selected storage
                // becomes the sender only when BaseObject.Equals reports that it differs from the
                // current one, so choosing the storage itself leaves sender_id unset.
                STORAGE sen=SenderLinkBox.SelectedObject as STORAGE;
                if (sen != null && !BaseObject.Equals(sen, LocalConfiguration.Storage))
                {
                    packData.filter.sender_id = sen.MarkID.Value;
                }
                packData.filter.receiver_id = LocalConfiguration.Storage.MarkID.Value;
            }
            else //Выбранная форма используется автономно, проверяем, что нам нужно запросить и от кого, с учетом того, что пользователь мог поставить галочку запроса по всем хранилищам
            {
                // With AllPlaceCheckBox checked in standalone mode, neither sender_id nor
                // receiver_id is set.
                if (!this.AllPlaceCheckBox.Checked)
                {
                    // For incoming requests the lookup selection becomes sender_id. It is a
                    // STORAGE, or a GOODS_SUPPLIER after SenderCheckBox switched the lookup; with
                    // nothing selected there is no sender condition.
                    if (this.RequestTypeСomboBox.SelectedIndex == 0)//Входящие документы - от отправителя до этого склада
                    {
                        STORAGE sen = SenderLinkBox.SelectedObject as STORAGE;
                        if (sen != null)
                        {
                            packData.filter.sender_id = sen.MarkID.Value;
                        }
                        else
                        {
                            GOODS_SUPPLIER sup = SenderLinkBox.SelectedObject as GOODS_SUPPLIER;
                            if (sup != null)
                            {
                                packData.filter.sender_id = sup.MarkID.Value;
                            }
                        }
                    }
                    else//Исходящие документы - от этого склада получателю
                    {
                        // For outgoing requests the same selection becomes receiver_id instead.
                        STORAGE rec = SenderLinkBox.SelectedObject as STORAGE;
                        if (rec != null)
                        {
                            packData.filter.receiver_id = rec.MarkID.Value;
                        }
                        else
                        {
                            GOODS_SUPPLIER sup = SenderLinkBox.SelectedObject as GOODS_SUPPLIER;
                            if (sup != null)
                            {
                                packData.filter.receiver_id = sup.MarkID.Value;
                            }
                        }
                    }
                }
            }          
            //Запрашиваем сервер
            Process pr = new Process("GetDocuments", packData);
            // ClientId comes from the current storage's accounting system and is sent as text;
            // GetTiket and Showcase copy the checkbox states.
            pr.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
            pr.SetParameterValue("GetTiket", this.TiketСheckBox.Checked);
            pr.SetParameterValue("Showcase", this.ShowcaseCheckBox.Checked);
            // The request type is passed as "income" for index 0 and "outcome" for anything else.
            if (this.RequestTypeСomboBox.SelectedIndex == 0)//Входящие документы
            {
                pr.SetParameterValue("type", "income");
            }
            else//Исходящие документы
            {
               pr.SetParameterValue("type", "outcome");
            }            
            //получаем ответ
            STOR.MarkServiceType.ResponseDocuments response = pr.Run()[pr] as STOR.MarkServiceType.ResponseDocuments;
            //Вывод информации о количестве найденных записей
            int iTotal = response.total;
            // The remainder is what follows the first page. Example: total 350, start 0 and count
            // 100 give 250 left.
            int iStanin = iTotal - iTmp - iTmpEt;
            //Если включен режим циклической загрузки и у нас осталось порядка 100 записей, то продолжаем
            if (iStanin > 0 && this.CyclicLoadingCheckBox.Checked)
            {
                // This rounds up to whole pages of 100. Example: 250 left gives 2 full pages, and
                // the remainder 50 adds one, so 3 requests start at 100, 200 and 300.
                int iCicle=iStanin / 100;
                // The test finds a remainder. An exact multiple, such as 200 left, gives 2
                // requests with no extra page.
                if (iCicle * 100 != iStanin)
                {
                    iCicle++;
                }
                // Follow-up pages start right after the first page. With start 0, count 20 and
                // total 350, 330 remain, giving 4 requests at 20, 120, 220 and 320, each asking
                // for 100.
                packData.start_from = iTmp + iTmpEt;
                packData.count = 100;
                // Each page is a separate GetDocuments run. Only the documents array of each
                // response is checked, since the list is refreshed from local data afterwards.
                for (int i = 0; i < iCicle; i++)
                {
                    //Запрашиваем сервер
                    pr = new Process("GetDocuments", packData);
                    // A new Process is built for each page, so all of its parameters are set again
                    // here.
                    pr.SetParameterValue("ClientId", LocalConfiguration.Storage.AccountingSystem.ClientId.Value.ToString());
                    pr.SetParameterValue("GetTiket", this.TiketСheckBox.Checked);
                    if (this.RequestTypeСomboBox.SelectedIndex == 0)//Входящие документы
                    {
                        pr.SetParameterValue("type", "income");
                    }
                    else//Исходящие документы
                    {
                        pr.SetParameterValue("type", "outcome");
                    }
                    //получаем ответ
                    response = pr.Run()[pr] as STOR.MarkServiceType.ResponseDocuments;
                    // An empty documents array ends the loop early. A null response skips the
                    // check and paging moves on to the next offset.
                    if (response != null)
                    {
                        if (response.documents.Length == 0)
                        {
                           break;//полностью считали, что хотели, выходим из цикла
                        }
                    }
                    // The offset always advances by 100, the fixed page size set above.
                    packData.start_from = packData.start_from + 100;
                    packData.count = 100;
                }
            }
            //Далее обновляем окно со списком
            if (!AllPlaceCheckBox.Checked)//Скрытый фильтр устанавливается только если не выбран запрос по всем хр
            {
                // Unless all storages were requested, the list is again limited to messages where
                // the current storage is sender or receiver, as in CustomInitControls. With
                // AllPlaceCheckBox checked, the hidden filter is removed so messages of other
                // storages show too.
                Criteria c1 = new Criteria(ConditionType.Or);
                c1.Add(new Criterion(new Path(MARK_MESSAGE.siaSenderStorageId), new ConstOperand(LocalConfiguration.Storage.MarkID.Value)));
                c1.Add(new Criterion(new Path(MARK_MESSAGE.siaReceiverStorageId), new ConstOperand(LocalConfiguration.Storage.MarkID.Value)));
                DocsStandardListForm.SetHiddenFilter(c1);
            }
            else
            {
                DocsStandardListForm.SetHiddenFilter(null);
            }
            // The preferred filter is rebuilt from the current controls, so the list follows any
            // change made since initialisation.
            DocsStandardListForm.SetPreferredFilter(SetListFilter());
            // The list is refreshed only after every request has run, so messages the requests
            // wrote to local data can appear in it.
            DocsStandardListForm.RefreshList(true, true);
            // The number shown is the first response's total, not the number of records loaded; a
            // total of 0 also shows a "not found" message.
            TotalRecordsTextBox.Text = iTotal.ToString();
            if (iTotal == 0)
            {
                MessageBox.Show("Документы не найдены!", "Запрос документов из МДЛП", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Формируем фильтр списка
        /// </summary>
        private Criteria SetListFilter()
        {
            // Builds the preferred list filter from the controls: an optional schema, a message
            // type derived from the request type, a status from GetMessageStatus, and an optional
            // whole-day date range.
            Criteria cr = new Criteria();
            MARK_SCHEMES sh = SchemaLinkBox.SelectedObject as MARK_SCHEMES;
            if (sh != null)
            {
                cr.Add(new Criterion(new Path(MARK_MESSAGE.sipSchema), new BaseObjectOperand(sh)));
            }
            // The mapping is inverted: incoming (index 0) gives message type 1 and outgoing gives
            // 0.
            cr.Add(new Criterion(new Path(MARK_MESSAGE.sichMessageType), new ConstOperand(RequestTypeСomboBox.SelectedIndex == 0 ? 1 : 0)));
            // A status condition is always added; the default index 5 gives status 4.
            cr.Add(new Criterion(new Path(MARK_MESSAGE.sichMarkStatus), new ConstOperand(this.GetMessageStatus())));
            
            if (StartDateDateTimePicker.Checked)
            {
                // The picker values are cut to midnight: from the start day's midnight up to the
                // midnight after the end day, so both days are included.
                cr.Add(new Criterion(new Path(MARK_MESSAGE.siaDocDate), new ConstOperand(StartDateDateTimePicker.Value.Date), CriterionOperator.GreaterOrEqual));
            }
            // With the end picker unchecked, the date range has no upper bound.
            if (EndDateDateTimePicker.Checked)
            {
                cr.Add(new Criterion(new Path(MARK_MESSAGE.siaDocDate), new ConstOperand(EndDateDateTimePicker.Value.Date.AddDays(1)), CriterionOperator.Less));
            }
            // The Criteria is built from scratch on every call, so callers never share an
            // instance.
            return cr;
        }
 
        /// <summary>
        /// Процедура обработки выбранного документа. предназначена только для служебных документов
        /// </summary>
        /// <param name="mm"></param>
        private void CreateObj(MARK_MESSAGE mm)
        {
            //Проверяем, что объект соответствует
            if (mm != null)
            {
                //Разбираем сообщение
                Object MarkDoc = MARK_MESSAGE.CreateDocumentsFromMark(mm.Message.Value);
                //Анализируем схему сообщения
                switch (mm.Schema.Code.Value)
                {
                    // The message text was parsed once above and is cast here by schema code, so
                    // the cast depends on the parsed object matching that code.
                    case 601://Уведомление о перемещении
                        {
                            //Приводим к нужному классу
                            MarkServiceTypeAutoCreating.move_order_notification mon = (MarkServiceTypeAutoCreating.move_order_notification)MarkDoc;
                            //Сначала надо найти кнтракт (если в МДЛП не указан номер договора, то будем запрашивать по типу и финансированию)
                            SUPPLIER_CONTRACT scon = null;
                            // Without a contract number, the user picks among contracts filtered
                            // only by contract type and funding source.
                            if (mon.contract_num == null)
                            {
                                //Вызываем поиск договора
                                scon = GetContract(null, mon.contract_type,mon.source);
                            }
                            else
                            {
                                //Сначала пробуем найти договор в соответствии с услованиями
                                Query queryMark = new Query();
                                queryMark.EntityName = "STOR.SUPPLIER_CONTRACT";
                                // Top = 2 is enough to tell one match from several: 1 row is used
                                // directly, 2 rows open the picker narrowed by number, and 0 rows
                                // leave scon null.
                                queryMark.Top = 2;
                                Criteria crMark = new Criteria();
                                crMark.Add(new Criterion(SUPPLIER_CONTRACT.sichContractType, new ConstOperand(mon.contract_type)));
                                crMark.Add(new Criterion(SUPPLIER_CONTRACT.sichMdlpPaymentType, new ConstOperand(mon.source)));
                                // cr1B is kept separate so the same number condition can be passed
                                // to GetContract when several contracts match.
                                Criteria cr1B = new Criteria();
                                cr1B.Add(new Criterion(SUPPLIER_CONTRACT.siaNumber, new ConstOperand(mon.contract_num)));
                                crMark.Add(cr1B);
                                queryMark.Condition = crMark;
                                PathsCollection atrB = new PathsCollection();
                                // The payment type is fetched through SUPPLIER_CONTRACT_ABR, the
                                // same path GetContract fetches for its picker.
                                atrB.Add(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType));
                                queryMark.ReturnAttributes = atrB;
                                QueryResult res0B = queryMark.Run();
                                if (res0B.Count == 1)//Договор найден
                                {
                                    scon = (SUPPLIER_CONTRACT)res0B[0];
                                }
                                else if (res0B.Count > 1)//Договоров больше, чем нужно.
                                {
                                    scon = GetContract(cr1B, mon.contract_type,mon.source);
                                }
                            }
                            // Reached when the number found nothing or the picker was cancelled.
                            // The user may widen the search to type and source only; answering No
                            // leaves scon null and the error below is shown.
                            if (scon == null)
                            {
                                if (MessageBox.Show(this, "Не удалось найти договор!\n\rПродолжить поиск только по типу договора и источнику финансирования?", "Создание накладной!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    scon = GetContract(null, mon.contract_type,mon.source);
                                }
                            }

                            if (scon != null)//Договор найден создавать основание
                            {
                                // The parsed notification, the chosen contract and the source
                                // message go to CreateInvoiceFromMarkDocumentProcess. The result
                                // is opened in a form only when it is a STORAGE_INVOICE_ADD, with
                                // the message passed on as MARK_MESSAGE.
                                Process prMark = new Process("CreateInvoiceFromMarkDocumentProcess", mon);
                                prMark.SetParameterValue("Contract", scon);
                                prMark.SetParameterValue("MarkMessage", mm);
                                STORAGE_INVOICE_ADD sia = prMark.Run()[prMark] as STORAGE_INVOICE_ADD;
                                if (sia != null)
                                {//Откроем созданную накладную
                                    Process prOp = OpenFormProcess.Create(sia);
                                    prOp.SetParameterValue("MARK_MESSAGE", mm);
                                    prOp.Run();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Не удалось найти договор!", "Создание накладной!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                        }
                        break;
                    case 612://Распределительный документ
                        {
                            //Приводим к нужному классу
                            MarkServiceTypeAutoCreating.state_dispatch_notification mon = (MarkServiceTypeAutoCreating.state_dispatch_notification)MarkDoc;
                            SUPPLIER_CONTRACT scon = null;
                            // For this schema no contract filter is taken from the document, so
                            // the picker is limited only by ContractClientModule's filter.
                            scon = GetContract(null, null, null);

                            if (scon != null)//Договор найден создавать основание
                            {
                                Process prMark = new Process("CreateInvoiceFromMarkDocumentProcess", mon);
                                prMark.SetParameterValue("Contract", scon);
                                prMark.SetParameterValue("MarkMessage", mm);
                                STORAGE_INVOICE_ADD sia = prMark.Run()[prMark] as STORAGE_INVOICE_ADD;
                                if (sia != null)
                                {//Откроем созданную накладную
                                    Process prOp = OpenFormProcess.Create(sia);
                                    prOp.SetParameterValue("MARK_MESSAGE", mm);
                                    prOp.Run();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Не удалось найти договор!", "Создание накладной!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                        }
                        break;
                    default:
                        {
                            // Schemas other than the two codes above only show an information
                            // message; nothing is created.
                            MessageBox.Show("Сообщения выбранного типа не обрабатываются!", "Обработка сообщений!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Получить выбранный договор
        /// </summary>
        /// <returns></returns>
        SUPPLIER_CONTRACT GetContract(Criteria cDop,int? contract_type,int? source)
        {
            // Combines ContractClientModule.GetFilter for this form's schema component with the
            // optional type, source and extra criteria into the hidden filter of a single-select
            // contract picker. Returns the chosen contract, or null when nothing is returned.
            PathsCollection atrB = new PathsCollection();
            atrB.Add(new Path(SUPPLIER_CONTRACT.sipSupplierContractAbr, SUPPLIER_CONTRACT_ABR.sipPaymentType));
            Criteria crB = new Criteria();
            crB.Add(ContractClientModule.GetFilter(this.GetSchemaComponent(), null, null, null, null));
            if (contract_type.HasValue)
            {
                crB.Add(new Criterion(SUPPLIER_CONTRACT.sichContractType, new ConstOperand(contract_type.Value)));
            }
            if (source.HasValue)
            {
                crB.Add(new Criterion(SUPPLIER_CONTRACT.sichMdlpPaymentType, new ConstOperand(source.Value)));
            }
            if (cDop != null)
            {
                crB.Add(cDop);
            }
            ///Поиск выбранного контракта
            SUPPLIER_CONTRACT contract = null;
            GEst.Common.UI.StandardListFormParameters cPars = new GEst.Common.UI.StandardListFormParameters();
            cPars.Entity = "STOR.SUPPLIER_CONTRACT";
            cPars.Caption = "Выберите договор";
            cPars.FetchAttributes = atrB;
            cPars.MultiSelect = false;
            cPars.HiddenFilterLexem = crB;
            // The picker may return either a single SUPPLIER_CONTRACT or a QueryResult; both cases
            // are handled below.
            Object oRes = OpenListProcess.Run(cPars, true);
            if (oRes != null)
            {
                if (oRes is SUPPLIER_CONTRACT)
                {
                    contract = (SUPPLIER_CONTRACT)oRes;
                }
                else
                {
                    // For a QueryResult, only the first row is taken.
                    contract = (SUPPLIER_CONTRACT)((QueryResult)oRes)[0];
                }
            }
            return contract;
        }
        /// <summary>
        /// Обработка нажатия на кнопку
        /// </summary>
        private void CreateObjButton_Click(object sender, EventArgs e)
        {
            //выбираем строку из таблицы
            QueryResult qres = DocsStandardListForm.GetSelectedObjects(true);
            // Only the first selected row is used, which matches the single-select list configured
            // in CustomInitControls.
            if (qres.Count > 0)
            {
                MARK_MESSAGE mm = qres[0] as MARK_MESSAGE;
                if (mm != null)
                {
                    // The row is fetched again with the message text, ObjId and schema code,
                    // because CreateObj and the ObjId check below read them.
                    mm.FetchAttributes = new GEst.Expression.PathsCollection(MARK_MESSAGE.siaMessage);
                    mm.FetchAttributes.Add(MARK_MESSAGE.siaObjId);
                    mm.FetchAttributes.Add(new GEst.Expression.Path(MARK_MESSAGE.sipSchema, MARK_SCHEMES.siaCode));
                    mm.Fetch(false);
                    //проверим что мы вообще имеем право тут обрабатывать такие документы
                    if (Param != null && CreateObjButton.Text == "Связать выбранный документ с накладной")
                    {
                        // Picker mode is recognised by the button text that RefreshData set. Yes
                        // stores the message in Document, which the caller reads through Data, and
                        // closes the form; No returns without creating anything.
                        if (MessageBox.Show(this, "Закончить выбор документов и вернуться к накладной?", "Выбор документа", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            Document = mm;
                            CloseFormProcess.Run(this);
                        }
                        return;
                    }             
                    // A non-null ObjId marks a message that was already turned into an object, so
                    // it is refused.
                    if (mm.ObjId.IsNull)
                    {
                       CreateObj(mm);
                    }
                    else
                    {
                        MessageBox.Show("Документ был уже обработан!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    // Reached when the selected row is not a MARK_MESSAGE.
                    MessageBox.Show("Не выбран документ!", "Обработка МДЛП документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // Reached when no row is selected.
                MessageBox.Show("Не выбран документ!", "Обработка МДЛП документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void SenderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Clearing first means the box never holds an object of the other entity type after
            // the switch; DocsButton_Click tests for both types with "as".
            SenderLinkBox.SelectedObject = null;
            //задаем тип кого мы запрашиваем
            if (SenderCheckBox.Checked)
            {
                // Suppliers are filtered on MarkID only, without the Mark flag condition used for
                // storages.
                SenderLinkBox.Entity = "STOR.GOODS_SUPPLIER";
                SenderLinkBox.FetchAttributes = new GEst.Expression.PathsCollection();
                SenderLinkBox.FetchAttributes.Add(GOODS_SUPPLIER.siaName);
                SenderLinkBox.FetchAttributes.Add(GOODS_SUPPLIER.siaMarkID);
                GEst.Expression.Criteria c = new Criteria();
                c.Add(new GEst.Expression.Criterion(new GEst.Expression.Path(GOODS_SUPPLIER.siaMarkID), new GEst.Expression.ConstOperand((ConstOperand)null), true));
                SenderLinkBox.HiddenFilter = c;
            }
            else
            {
                // Restores the storage lookup exactly as CustomInitControls set it up.
                SenderLinkBox.Entity = "STOR.STORAGE";
                SenderLinkBox.FetchAttributes = new PathsCollection();
                SenderLinkBox.FetchAttributes.Add(STORAGE.siaName);
                SenderLinkBox.FetchAttributes.Add(STORAGE.siaMark);
                SenderLinkBox.FetchAttributes.Add(STORAGE.siaMarkID);
                Criteria c = new Criteria();
                c.Add(new Criterion(new Path(STORAGE.siaMarkID), new ConstOperand((ConstOperand)null), true));
                c.Add(new Criterion(STORAGE.siaMark, new ConstOperand(true)));
                SenderLinkBox.HiddenFilter = c;
            }
        }

        private void RequestTypeСomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            //входящие квитанции не запрашивают
            if (RequestTypeСomboBox.SelectedIndex == 0)
            {
                // Incoming requests disable and clear the ticket checkbox, so GetTiket is sent as
                // false. Outgoing requests enable it again but leave it unchecked.
                TiketСheckBox.Enabled = false;
                TiketСheckBox.Checked = false;
            }
            else
            {
                TiketСheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Возвращает код статуса по выбранному объекту списка
        /// </summary>
        /// <returns></returns>
        private int GetMessageStatus()
        {
            // Maps the status index to the stored status code used by SetListFilter: 0 gives 0, 1
            // gives 7, and 2 to 7 give the index minus 1. With no selection (-1) no case matches
            // and the result stays 0.
            int i = 0;
            switch (StatusComboBox.SelectedIndex)
            {
                case 0:
                    i = 0;
                    break;
                case 1:
                    i = 7;
                    break;
                case 2:
                    i = 1;
                    break;
                case 3:
                    i = 2;
                    break;
                case 4:
                    i = 3;
                    break;
                case 5:
                    i = 4;
                    break;
                case 6:
                    i = 5;
                    break;
                case 7:
                    i = 6;
                    break;
            }
            return i;
        }
    }
}
