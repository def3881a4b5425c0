-- STOR's database code: the views behind STOR's view entities (view="true" in entities.xml), the stored procedures
-- the server and client call by name, their helpers, and one helper table (stor.remains_history).
-- Runs at every start of the host, after the tables of the entities exist and before STOR's seed: idempotent
-- (CREATE ... IF NOT EXISTS, CREATE OR REPLACE, DROP VIEW IF EXISTS before each view).
-- Arguments are named p_<caller's parameter name>, so the platform's call by parameter name ("@Id", "InvoiceId",
-- "remainsID" ...) finds them; all routines are plain PL/pgSQL with values as parameters (no dynamic SQL).

------------------------------------------------------------------------------------------------------------------------
-- Remains and their rest on each day
------------------------------------------------------------------------------------------------------------------------

-- The movements of each remains by day (what stor.sp_CalcRemains applied): one row per remains and day, the sum that
-- came in and the sum that went out that day. The view STOR.STORAGE_REST_ON_DAY gives the rests from it.
CREATE TABLE IF NOT EXISTS stor.remains_history (
    restid  uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    remain  uuid NOT NULL,
    date    timestamp NOT NULL,
    overin  numeric NOT NULL DEFAULT 0,
    overout numeric NOT NULL DEFAULT 0,
    UNIQUE (remain, date)
);

-- STOR.REMAINS.PaymentType: a new remains is financed as its contract abbreviation (the payment type the remains are
-- chosen by for an application or an invoice, and the one an invoice made from them takes).
CREATE OR REPLACE FUNCTION stor.tr_remains_paymenttype() RETURNS trigger AS $$
BEGIN
    IF NEW.paymenttype IS NULL THEN
        SELECT a.paymenttype INTO NEW.paymenttype FROM stor.supplier_contract_abr a WHERE a.abr = NEW.suppliercontractabr;
    END IF;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS remains_paymenttype ON stor.remains;
CREATE TRIGGER remains_paymenttype BEFORE INSERT ON stor.remains FOR EACH ROW EXECUTE FUNCTION stor.tr_remains_paymenttype();

-- STOR.STORAGE_INVOICE.OutMarkMessage and IncMarkMessage: the invoice's latest outgoing and incoming marking document
-- (the messages made for it or from which it was made name it by their ObjId).
CREATE OR REPLACE FUNCTION stor.storage_invoice_outmarkmessage(p_invoiceid uuid)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT m.markmessageid FROM stor.mark_message m WHERE m.objid = p_invoiceid AND m.messagetype = 0
    ORDER BY m.createdate DESC LIMIT 1;
$$;

CREATE OR REPLACE FUNCTION stor.storage_invoice_incmarkmessage(p_invoiceid uuid)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT m.markmessageid FROM stor.mark_message m WHERE m.objid = p_invoiceid AND m.messagetype = 1
    ORDER BY m.createdate DESC LIMIT 1;
$$;

-- STOR.SHIPPING_CONTAINER.InfoSSCCMarkMessage: the container's latest query of its composition (210 query_kiz_info,
-- 220 query_hierarchy_info) made for it (naming it by its ObjId), whose ticket is the marking register's answer.
CREATE OR REPLACE FUNCTION stor.shipping_container_infossccmarkmessage(p_shippingcontainerid uuid)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT m.markmessageid FROM stor.mark_message m WHERE m.objid = p_shippingcontainerid AND m.schema IN (210, 220)
    ORDER BY m.createdate DESC LIMIT 1;
$$;

-- STOR.INVOICE_ITEM.Sum: a line written without its sum (filled from remains, entered by hand) gets its amount at its
-- price, the line sum that the marking documents cost an item by.
CREATE OR REPLACE FUNCTION stor.tr_invoice_item_sum() RETURNS trigger AS $$
BEGIN
    IF NEW.sum IS NULL THEN
        SELECT e.amount * e.price INTO NEW.sum FROM stor.element e WHERE e.elementid = NEW.elementid;
    END IF;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS invoice_item_sum ON stor.invoice_item;
CREATE TRIGGER invoice_item_sum BEFORE INSERT OR UPDATE ON stor.invoice_item FOR EACH ROW EXECUTE FUNCTION stor.tr_invoice_item_sum();

-- STOR.STORAGE_INVOICE.TotalAmount and TotalSum (the lists' quantity and sum): the amounts and sums of its lines, counted
-- again whenever the invoice or one of its lines is written; an invoice written before its lines (the DBF import) keeps
-- the totals it is written with until its lines come.
CREATE OR REPLACE FUNCTION stor.tr_storage_invoice_totals() RETURNS trigger AS $$
BEGIN
    IF TG_OP = 'UPDATE' OR EXISTS (SELECT 1 FROM stor.invoice_item ii WHERE ii.storageinvoice = NEW.invoiceid) THEN
        SELECT sum(e.amount), sum(coalesce(ii.sum, e.amount * e.price)) INTO NEW.totalamount, NEW.totalsum
        FROM stor.invoice_item ii JOIN stor.element e ON e.elementid = ii.elementid
        WHERE ii.storageinvoice = NEW.invoiceid;
    END IF;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS storage_invoice_totals ON stor.storage_invoice;
CREATE TRIGGER storage_invoice_totals BEFORE INSERT OR UPDATE ON stor.storage_invoice FOR EACH ROW EXECUTE FUNCTION stor.tr_storage_invoice_totals();

CREATE OR REPLACE FUNCTION stor.tr_invoice_item_totals() RETURNS trigger AS $$
BEGIN
    UPDATE stor.storage_invoice SET totalamount = NULL
    WHERE invoiceid IN (CASE WHEN TG_OP <> 'DELETE' THEN NEW.storageinvoice END, CASE WHEN TG_OP <> 'INSERT' THEN OLD.storageinvoice END);
    RETURN NULL;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS invoice_item_totals ON stor.invoice_item;
CREATE TRIGGER invoice_item_totals AFTER INSERT OR UPDATE OR DELETE ON stor.invoice_item FOR EACH ROW EXECUTE FUNCTION stor.tr_invoice_item_totals();

-- STOR.REGISTRATOR_MESSAGE.Invoice: the invoice a message was made for (its ObjId, which is all CreateDocumentForRVProcess
-- writes), by which the invoice form lists the invoice's messages (STORAGE_INVOICE.RegistratorMessages).
CREATE OR REPLACE FUNCTION stor.tr_registrator_message_invoice() RETURNS trigger AS $$
BEGIN
    IF NEW.invoice IS NULL THEN
        SELECT i.invoiceid INTO NEW.invoice FROM stor.storage_invoice i WHERE i.invoiceid = NEW.objid;
    END IF;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS registrator_message_invoice ON stor.registrator_message;
CREATE TRIGGER registrator_message_invoice BEFORE INSERT ON stor.registrator_message FOR EACH ROW EXECUTE FUNCTION stor.tr_registrator_message_invoice();

-- STOR.REGISTRATOR_MESSAGE.IncomeMarkMessage: the marking document filed for a registrator's disposal report, once
-- downloaded (LinkRVMessageWithMarkMessageProcess finds it by the report's id, MarkId, which is its document id).
CREATE OR REPLACE FUNCTION stor.tr_mark_message_registrator() RETURNS trigger AS $$
BEGIN
    UPDATE stor.registrator_message SET incomemarkmessage = NEW.markmessageid WHERE markid = NEW.iddoc AND incomemarkmessage IS NULL;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS mark_message_registrator ON stor.mark_message;
CREATE TRIGGER mark_message_registrator AFTER INSERT ON stor.mark_message FOR EACH ROW EXECUTE FUNCTION stor.tr_mark_message_registrator();

-- STOR.MARK_MESSAGE.StorageInvoice: the invoice a marking document was made for or made into (its ObjId, which is all
-- the processes write), by which the invoice form lists the invoice's documents (STORAGE_INVOICE.MarkMessages).
CREATE OR REPLACE FUNCTION stor.tr_mark_message_storageinvoice() RETURNS trigger AS $$
BEGIN
    IF NEW.storageinvoice IS NULL THEN
        SELECT i.invoiceid INTO NEW.storageinvoice FROM stor.storage_invoice i WHERE i.invoiceid = NEW.objid;
    END IF;
    RETURN NEW;
END $$ LANGUAGE plpgsql;
DROP TRIGGER IF EXISTS mark_message_storageinvoice ON stor.mark_message;
CREATE TRIGGER mark_message_storageinvoice BEFORE INSERT OR UPDATE ON stor.mark_message FOR EACH ROW EXECUTE FUNCTION stor.tr_mark_message_storageinvoice();

-- STOR.STORAGE_REST_ON_DAY: one row per remains and day with movements: the rest at the start (RestIn) and at the end
-- (RestOut) of the day, what came in (OverIn) and went out (OverOut). The rests add up to the remains' Amount; a
-- remains whose Amount is not explained by its movements (made before they were kept) gets an opening row dated
-- 1900-01-01 (its key is the remains' own key) that holds the difference.
DROP VIEW IF EXISTS stor.storage_rest_on_day;
CREATE VIEW stor.storage_rest_on_day AS
SELECT m.restid,
       'STOR.STORAGE_REST_ON_DAY'::text AS objecttype,
       m.date,
       sum(m.overin - m.overout) OVER w - m.overin + m.overout AS restin,
       sum(m.overin - m.overout) OVER w AS restout,
       m.overin,
       m.overout,
       m.remain
FROM (SELECT h.restid, h.remain, h.date, h.overin, h.overout
      FROM stor.remains_history h
      UNION ALL
      SELECT r.remainsid, r.remainsid, timestamp '1900-01-01', greatest(o.opening, 0), greatest(-o.opening, 0)
      FROM stor.remains r
      CROSS JOIN LATERAL (SELECT coalesce(r.amount, 0) - coalesce((SELECT sum(h.overin - h.overout)
                                                                   FROM stor.remains_history h
                                                                   WHERE h.remain = r.remainsid), 0) AS opening) o
      WHERE o.opening <> 0) m
WINDOW w AS (PARTITION BY m.remain ORDER BY m.date ROWS UNBOUNDED PRECEDING);

-- STOR.REMAINS.RestOnDay(date): the rest of a remains at the end of that day (its last RestOut up to it, else 0).
CREATE OR REPLACE FUNCTION stor.remains_restonday(p_remainsid uuid, p_date timestamp)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT d.restout FROM stor.storage_rest_on_day d
                     WHERE d.remain = p_remainsid AND d.date < date_trunc('day', p_date) + interval '1 day'
                     ORDER BY d.date DESC LIMIT 1), 0);
$$;

-- STOR.REMAINS.cAmount and Sum: the amount in packages (Amount / QuantityInPackage) and what it is worth at the
-- package price, as the storage application's fill sums them for grouped remains.
CREATE OR REPLACE FUNCTION stor.remains_camount(p_remainsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT r.amount / coalesce(nullif(r.quantityinpackage, 0), 1) FROM stor.remains r WHERE r.remainsid = p_remainsid;
$$;

CREATE OR REPLACE FUNCTION stor.remains_sum(p_remainsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT stor.remains_camount(r.remainsid) * r.price FROM stor.remains r WHERE r.remainsid = p_remainsid;
$$;

-- STOR.REMAINS.cUnitPrice and cWriteOff: the package form of a remains flagged as the one its price is for, and the
-- one it is written off in.
CREATE OR REPLACE FUNCTION stor.remains_cunitprice(p_remainsid uuid)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT l.remainslinkpackagetypeid FROM stor.remains_link_package_type l
    WHERE l.remains = p_remainsid AND l.unitprice ORDER BY l.ordinalnumber LIMIT 1;
$$;

-- STOR.REMAINS.UnitPriceProductForm (read by the storage application's fill): the same link as cUnitPrice.
CREATE OR REPLACE FUNCTION stor.remains_unitpriceproductform(p_remainsid uuid)
RETURNS uuid LANGUAGE sql STABLE AS $$ SELECT stor.remains_cunitprice(p_remainsid); $$;

CREATE OR REPLACE FUNCTION stor.remains_cwriteoff(p_remainsid uuid)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT l.remainslinkpackagetypeid FROM stor.remains_link_package_type l
    WHERE l.remains = p_remainsid AND l.writeoff ORDER BY l.ordinalnumber LIMIT 1;
$$;

-- STOR.INVOICE_ITEM.TotalAmount ("Итого"): the line's quantity in the package its price is for (the count in the
-- write-off package / QuantityInPackage, as REMAINS.cAmount counts it), the amount where no write-off count is set.
CREATE OR REPLACE FUNCTION stor.element_totalamount(p_elementid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT coalesce(e.totalapplicationcount / coalesce(nullif(i.quantityinpackage, 0), 1), e.amount)
    FROM stor.element e JOIN stor.invoice_item i ON i.elementid = e.elementid WHERE e.elementid = p_elementid;
$$;

-- Applies a signed change (p_sum) to the Amount of a remains and records it in its history on the day of p_date
-- (p_currentdate, else today, when p_date is empty). p_delete = true takes back a change recorded earlier with the
-- same date and sum. Refuses a change that would leave the remains, now or on any day from p_date on, below zero.
CREATE OR REPLACE PROCEDURE stor.sp_CalcRemains(p_remainsid uuid, p_date timestamp, p_sum numeric,
                                                p_delete boolean DEFAULT false, p_currentdate timestamp DEFAULT NULL)
LANGUAGE plpgsql AS $$
DECLARE
    v_day    timestamp := date_trunc('day', coalesce(p_date, p_currentdate, localtimestamp));
    v_in     numeric := greatest(coalesce(p_sum, 0), 0);
    v_out    numeric := greatest(-coalesce(p_sum, 0), 0);
    v_change numeric := coalesce(p_sum, 0);
    v_amount numeric;
    v_least  numeric;
BEGIN
    IF p_remainsid IS NULL THEN
        RAISE EXCEPTION 'Не указан остаток для пересчета';
    END IF;
    IF v_change = 0 THEN
        RETURN;
    END IF;
    IF coalesce(p_delete, false) THEN
        v_change := -v_change;
    END IF;

    UPDATE stor.remains SET amount = coalesce(amount, 0) + v_change
    WHERE remainsid = p_remainsid
    RETURNING amount INTO v_amount;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'Остаток % не найден', p_remainsid;
    END IF;

    IF NOT coalesce(p_delete, false) THEN
        INSERT INTO stor.remains_history AS h (remain, date, overin, overout)
        VALUES (p_remainsid, v_day, v_in, v_out)
        ON CONFLICT (remain, date) DO UPDATE SET overin = h.overin + excluded.overin, overout = h.overout + excluded.overout;
    ELSE
        UPDATE stor.remains_history
        SET overin = overin - v_in, overout = overout - v_out
        WHERE remain = p_remainsid AND date = v_day AND overin >= v_in AND overout >= v_out;
        IF NOT FOUND THEN
            RAISE EXCEPTION 'У остатка % нет движения % на %, отменять нечего', p_remainsid, p_sum, v_day::date;
        END IF;
        DELETE FROM stor.remains_history WHERE remain = p_remainsid AND date = v_day AND overin = 0 AND overout = 0;
    END IF;

    IF v_change < 0 THEN
        IF v_amount < 0 THEN
            RAISE EXCEPTION 'Недостаточно остатка: после списания % остаток станет %', -v_change, v_amount;
        END IF;
        -- The rest at the end of a day is the Amount less the movements after that day.
        SELECT min(v_amount - coalesce((SELECT sum(l.overin - l.overout) FROM stor.remains_history l
                                        WHERE l.remain = h.remain AND l.date > h.date), 0))
        INTO v_least
        FROM stor.remains_history h
        WHERE h.remain = p_remainsid AND h.date >= v_day;
        IF v_least < 0 THEN
            RAISE EXCEPTION 'Недостаточно остатка на %: остаток станет %', v_day::date, v_least;
        END IF;
    END IF;
END $$;

-- Deletes a remains made by a receipt whose posting is cancelled, with its history and package links. Refuses one
-- that still holds an amount or that an invoice item still points to. A missing remains is no error.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteRemain(p_remainsid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_amount numeric;
    v_number text;
    v_date   timestamp;
BEGIN
    SELECT amount INTO v_amount FROM stor.remains WHERE remainsid = p_remainsid;
    IF NOT FOUND THEN
        RETURN;
    END IF;
    IF coalesce(v_amount, 0) <> 0 THEN
        RAISE EXCEPTION 'Остаток % не пуст (%), удалить его нельзя', p_remainsid, v_amount;
    END IF;
    SELECT si.number, si.date INTO v_number, v_date
    FROM stor.invoice_item ii
    LEFT JOIN stor.storage_invoice si ON si.invoiceid = ii.storageinvoice
    WHERE ii.remains = p_remainsid OR ii.prepareremains = p_remainsid
    LIMIT 1;
    IF FOUND THEN
        RAISE EXCEPTION 'Остаток используется в накладной № % от %, удалить его нельзя', v_number, v_date::date;
    END IF;
    DELETE FROM stor.remains_history WHERE remain = p_remainsid;
    DELETE FROM stor.remains_link_package_type WHERE remains = p_remainsid;
    DELETE FROM stor.remains WHERE remainsid = p_remainsid;
END $$;

------------------------------------------------------------------------------------------------------------------------
-- Grouped views
------------------------------------------------------------------------------------------------------------------------

-- STOR.GROUPED_REMAINS: the remains of each storage with an amount, grouped by goods, price, series, expiration date,
-- package types, package coefficient (Coeff = QuantityInPackage) and source of financing (the remains' own, else its
-- contract abbreviation's). The key is made from the group's values.
DROP VIEW IF EXISTS stor.grouped_remains;
CREATE VIEW stor.grouped_remains AS
SELECT md5(ROW(g.storage, g.billofgoods, g.price, g.series, g.expirationdate, g.packagetype, g.defaultpackagetype,
               g.coeff, g.paymenttype)::text)::uuid AS groupedremainsid,
       'STOR.GROUPED_REMAINS'::text AS objecttype,
       g.amount, g.price, g.coeff, g.series, g.expirationdate,
       g.billofgoods, g.storage, g.packagetype, g.paymenttype, g.defaultpackagetype
FROM (SELECT r.storage, r.billofgoods, trim_scale(r.price) AS price, r.series, r.expirationdate, r.packagetype,
             r.defaultpackagetype, trim_scale(coalesce(r.quantityinpackage, 1)) AS coeff,
             coalesce(r.paymenttype, a.paymenttype) AS paymenttype, sum(r.amount) AS amount
      FROM stor.remains r
      LEFT JOIN stor.supplier_contract_abr a ON a.abr = r.suppliercontractabr
      WHERE r.amount > 0
      GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9) g;

-- STOR.GROUP_REMAINS_ON_MNN: the remains of each storage with an amount, grouped by the goods' international
-- nonproprietary name (its trade name's MNN), medication form, dose and package type; the nearest expiration date.
-- Dose and EhrRus9a9g09e8kl have no source in the goods' description and stay empty.
DROP VIEW IF EXISTS stor.group_remains_on_mnn;
CREATE VIEW stor.group_remains_on_mnn AS
SELECT md5(ROW(r.storage, t.cmnn, b.medicationforms, b.doseview, r.packagetype)::text)::uuid AS groupremainsonmnnid,
       'STOR.GROUP_REMAINS_ON_MNN'::text AS objecttype,
       b.doseview,
       sum(r.amount) AS amount,
       min(r.expirationdate) AS expirationdate,
       NULL::text AS dose,
       min(p.name) AS packagename,
       t.cmnn,
       b.medicationforms,
       r.storage,
       NULL::uuid AS ehrrus9a9g09e8kl,
       r.packagetype
FROM stor.remains r
JOIN pharm.bill_of_goods b ON b.billofgoodsid = r.billofgoods
JOIN pharm.c_trn t ON t.ctrnid = b.ctrn
LEFT JOIN pharm.package_type p ON p.packagetypeid = r.packagetype
WHERE r.amount > 0 AND t.cmnn IS NOT NULL
GROUP BY r.storage, t.cmnn, b.medicationforms, b.doseview, r.packagetype;

-- STOR.GROUP_REMAINS_ON_TRN: the same grouped by the goods' trade name.
DROP VIEW IF EXISTS stor.group_remains_on_trn;
CREATE VIEW stor.group_remains_on_trn AS
SELECT md5(ROW(r.storage, b.ctrn, b.medicationforms, b.doseview, r.packagetype)::text)::uuid AS groupremainsontrnid,
       'STOR.GROUP_REMAINS_ON_TRN'::text AS objecttype,
       b.doseview,
       sum(r.amount) AS amount,
       min(r.expirationdate) AS expirationdate,
       NULL::text AS dose,
       min(p.name) AS packagename,
       b.ctrn,
       b.medicationforms,
       r.storage,
       NULL::uuid AS ehrrus9a9g09e8kl,
       r.packagetype
FROM stor.remains r
JOIN pharm.bill_of_goods b ON b.billofgoodsid = r.billofgoods
LEFT JOIN pharm.package_type p ON p.packagetypeid = r.packagetype
WHERE r.amount > 0 AND b.ctrn IS NOT NULL
GROUP BY r.storage, b.ctrn, b.medicationforms, b.doseview, r.packagetype;

-- STOR.GROUPED_INVOICE_ITEM: the items of each invoice grouped by goods, package type, series, price, expiration
-- date, comment, contract, contract abbreviation and receipt: the summed Amount and Sum (an item without a Sum counts
-- Amount * Price).
DROP VIEW IF EXISTS stor.grouped_invoice_item;
CREATE VIEW stor.grouped_invoice_item AS
SELECT md5(ROW(g.storageinvoice, g.billofgoods, g.packagetype, g.series, g.price, g.expirationdate, g.comment,
               g.suppliercontract, g.suppliercontractabr, g.storageinvoiceadd)::text)::uuid AS groupedinvoiceitemid,
       'STOR.GROUPED_INVOICE_ITEM'::text AS objecttype,
       g.amount, g.series, g.price, g.expirationdate, g.comment, g.sum,
       g.storageinvoice, g.suppliercontract, g.suppliercontractabr, g.billofgoods, g.packagetype, g.storageinvoiceadd
FROM (SELECT ii.storageinvoice, e.billofgoods, e.packagetype, e.series, trim_scale(e.price) AS price, e.expirationdate,
             e.comment, ii.suppliercontract, ii.suppliercontractabr, ii.storageinvoiceadd,
             sum(e.amount) AS amount, sum(coalesce(ii.sum, e.amount * e.price)) AS sum
      FROM stor.invoice_item ii
      JOIN stor.element e ON e.elementid = ii.elementid
      GROUP BY 1, 2, 3, 4, 5, 6, 7, 8, 9, 10) g;

------------------------------------------------------------------------------------------------------------------------
-- Invoices, inventories, containers, MDLP documents
------------------------------------------------------------------------------------------------------------------------

-- Helper: deletes the given invoice items (their STOR.ELEMENT and STOR.INVOICE_ITEM rows) with their destruction
-- details and patient deliveries, and clears the links other rows hold to them.
CREATE OR REPLACE FUNCTION stor.fn_delete_invoice_items(p_elementids uuid[])
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    IF p_elementids IS NULL OR cardinality(p_elementids) = 0 THEN
        RETURN;
    END IF;
    DELETE FROM stor.destruction_item_info WHERE invoiceitem = ANY (p_elementids);
    DELETE FROM stor.patient_drug_delivery WHERE invoiceitem = ANY (p_elementids);
    UPDATE stor.mark_message SET objid = NULL, invoiceitem = NULL WHERE invoiceitem = ANY (p_elementids);
    UPDATE stor.registrator_message SET invoiceitem = NULL WHERE invoiceitem = ANY (p_elementids);
    UPDATE stor.sgtins SET idinvoiceitem = NULL WHERE idinvoiceitem = ANY (p_elementids);
    UPDATE stor.invoice_item SET invoiceitem = NULL WHERE invoiceitem = ANY (p_elementids);
    UPDATE stor.invoice_item SET invoiceitemadd = NULL WHERE invoiceitemadd = ANY (p_elementids);
    DELETE FROM stor.invoice_item WHERE elementid = ANY (p_elementids);
    DELETE FROM stor.element WHERE elementid = ANY (p_elementids);
END $$;

-- Deletes the items of an unposted invoice: all of them when p_all, else those without an amount (Amount empty or
-- 0, as left by a fill that does not set amounts). Refuses a posted invoice.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteInvoiceItemProcess(p_invoiceid uuid, p_all boolean DEFAULT false)
LANGUAGE plpgsql AS $$
BEGIN
    IF EXISTS (SELECT 1 FROM stor.storage_invoice WHERE invoiceid = p_invoiceid AND state = 1) THEN
        RAISE EXCEPTION 'Накладная проведена! Изменения запрещены!';
    END IF;
    PERFORM stor.fn_delete_invoice_items(ARRAY(
        SELECT ii.elementid
        FROM stor.invoice_item ii
        JOIN stor.element e ON e.elementid = ii.elementid
        WHERE ii.storageinvoice = p_invoiceid
          AND (coalesce(p_all, false) OR coalesce(e.amount, 0) = 0)));
END $$;

-- Deletes the SGTIN rows of an invoice.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteSgtinsProcess(p_invoiceid uuid)
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM stor.sgtins WHERE storageinvoice = p_invoiceid;
END $$;

-- Deletes the elements of an inventory document with their remains and scanned rows.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteInventoryElementsProcess(p_inventorydocumentid uuid)
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM stor.inventory_elements_remains r
    USING stor.inventory_elements e
    WHERE r.inventoryelements = e.inventoryelementsid AND e.inventorydocument = p_inventorydocumentid;
    DELETE FROM stor.scanned_inventory_elements s
    USING stor.inventory_elements e
    WHERE s.inventoryelements = e.inventoryelementsid AND e.inventorydocument = p_inventorydocumentid;
    DELETE FROM stor.inventory_elements WHERE inventorydocument = p_inventorydocumentid;
END $$;

-- After an inventory document is held: removes the items without an amount from the unposted invoices it produced
-- (a counted amount equal to the book rest gives a line of 0) and deletes those invoices left without items.
CREATE OR REPLACE PROCEDURE stor.sp_CleanInventoryDocumentProcess(p_id uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_invoices uuid[];
BEGIN
    v_invoices := ARRAY(SELECT invoiceid FROM stor.storage_invoice
                        WHERE inventorydocument = p_id AND coalesce(state, 0) = 0);
    PERFORM stor.fn_delete_invoice_items(ARRAY(
        SELECT ii.elementid
        FROM stor.invoice_item ii
        JOIN stor.element e ON e.elementid = ii.elementid
        WHERE ii.storageinvoice = ANY (v_invoices) AND coalesce(e.amount, 0) = 0));
    v_invoices := ARRAY(SELECT i FROM unnest(v_invoices) i
                        WHERE NOT EXISTS (SELECT 1 FROM stor.invoice_item ii WHERE ii.storageinvoice = i));
    DELETE FROM stor.storage_invoice_add WHERE invoiceid = ANY (v_invoices);
    DELETE FROM stor.invoice_write_off WHERE invoiceid = ANY (v_invoices);
    DELETE FROM stor.storage_invoice WHERE invoiceid = ANY (v_invoices);
END $$;

-- Deletes, when a shipping container is deleted, the invoice's items in it and in the containers nested in it, and
-- those nested containers.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteInvoiceItemForShipConteinerProcess(p_invoiceid uuid, p_shipconteinerid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_containers uuid[];
BEGIN
    WITH RECURSIVE c(id) AS (
        SELECT p_shipconteinerid
        UNION
        SELECT s.shippingcontainerid FROM stor.shipping_container s JOIN c ON s.sscc_parent = c.id
    )
    SELECT array_agg(id) INTO v_containers FROM c;
    PERFORM stor.fn_delete_invoice_items(ARRAY(
        SELECT elementid FROM stor.invoice_item
        WHERE sscc = ANY (v_containers) AND (storageinvoice = p_invoiceid OR p_invoiceid IS NULL)));
    DELETE FROM stor.shipping_container
    WHERE shippingcontainerid = ANY (v_containers) AND shippingcontainerid <> p_shipconteinerid;
END $$;

-- Helper: the VAT choice (0 none, 1 10%, 2 18%, 3 20%) of a VAT amount included in a cost, as INVOICE_ITEM.GetVat
-- gives it: 0 when either is 0, -1 when it matches no rate.
CREATE OR REPLACE FUNCTION stor.fn_vat_of(p_vat_value numeric, p_cost numeric)
RETURNS integer LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE
    v_coeff numeric;
BEGIN
    IF p_vat_value IS NULL OR p_cost IS NULL THEN
        RETURN -1;
    END IF;
    IF p_vat_value = 0 OR p_cost = 0 THEN
        RETURN 0;
    END IF;
    v_coeff := round((p_cost - p_vat_value) / p_cost, 2);
    RETURN CASE WHEN v_coeff BETWEEN 0.89 AND 0.91 THEN 1
                WHEN v_coeff BETWEEN 0.79 AND 0.81 THEN 3
                WHEN v_coeff BETWEEN 0.81 AND 0.83 THEN 2
                ELSE -1 END;
END $$;

-- Helper: how many of one package level of the goods make the other (BILL_OF_GOODS.PackageCoefficient): the product
-- of the Amounts of the product forms above the lower level up to the higher one; 1 for equal levels or a level the
-- goods lack.
CREATE OR REPLACE FUNCTION stor.fn_package_coefficient(p_billofgoods uuid, p_from uuid, p_to uuid)
RETURNS numeric LANGUAGE plpgsql STABLE AS $$
DECLARE
    v_from   integer;
    v_to     integer;
    v_result numeric := 1;
    v_amount numeric;
BEGIN
    SELECT ordinalnumber INTO v_from FROM pharm.product_form
    WHERE billofgoods = p_billofgoods AND packagetype = p_from ORDER BY ordinalnumber LIMIT 1;
    SELECT ordinalnumber INTO v_to FROM pharm.product_form
    WHERE billofgoods = p_billofgoods AND packagetype = p_to ORDER BY ordinalnumber LIMIT 1;
    IF v_from IS NULL OR v_to IS NULL THEN
        RETURN 1;
    END IF;
    FOR v_amount IN SELECT amount FROM pharm.product_form
                    WHERE billofgoods = p_billofgoods
                      AND ordinalnumber > least(v_from, v_to) AND ordinalnumber <= greatest(v_from, v_to) LOOP
        v_result := v_result * coalesce(v_amount, 1);
    END LOOP;
    RETURN v_result;
END $$;

-- Helper: an amount of the goods in one package type counted in another (INVOICE_ITEM.GetBgAmount): multiplied by the
-- coefficient going down the levels, divided going up; 0 when a package type is missing.
CREATE OR REPLACE FUNCTION stor.fn_bg_amount(p_billofgoods uuid, p_amount numeric, p_from uuid, p_to uuid)
RETURNS numeric LANGUAGE plpgsql STABLE AS $$
DECLARE
    v_from  integer;
    v_to    integer;
    v_coeff numeric;
BEGIN
    IF p_from IS NULL OR p_to IS NULL OR p_amount IS NULL THEN
        RETURN 0;
    END IF;
    v_coeff := stor.fn_package_coefficient(p_billofgoods, p_from, p_to);
    SELECT ordinalnumber INTO v_from FROM pharm.product_form
    WHERE billofgoods = p_billofgoods AND packagetype = p_from ORDER BY ordinalnumber LIMIT 1;
    SELECT ordinalnumber INTO v_to FROM pharm.product_form
    WHERE billofgoods = p_billofgoods AND packagetype = p_to ORDER BY ordinalnumber LIMIT 1;
    IF v_from IS NOT NULL AND v_to IS NOT NULL AND v_from < v_to THEN
        RETURN round(p_amount / v_coeff, 6);
    END IF;
    RETURN round(p_amount * v_coeff, 6);
END $$;

-- Refreshes, after a shipping container's goods, series, lot, contract, comment, expiration date, price or VAT
-- were edited, the containers nested in it and the items in all of them, while their invoice is not posted: each
-- value the container holds replaces the item's (Serial gives Series, the VAT follows from Vat_Value and Price); when
-- the goods change, the item takes the goods' unit-price package; totals and Sum are counted again.
CREATE OR REPLACE PROCEDURE stor.sp_UpdateInvoiceItemFormSSCCProcess(p_id uuid)
LANGUAGE plpgsql AS $$
DECLARE
    c          stor.shipping_container%ROWTYPE;
    v_abr      text;
    v_vat      integer;
    v_containers uuid[];
BEGIN
    SELECT * INTO c FROM stor.shipping_container WHERE shippingcontainerid = p_id;
    IF NOT FOUND OR EXISTS (SELECT 1 FROM stor.storage_invoice WHERE invoiceid = c.storageinvoice AND state = 1) THEN
        RETURN;
    END IF;
    v_abr := coalesce(c.suppliercontractabr,
                      (SELECT suppliercontractabr FROM stor.supplier_contract WHERE suppliercontractid = c.suppliercontract));
    v_vat := stor.fn_vat_of(c.vat_value, c.price);

    WITH RECURSIVE t(id) AS (
        SELECT p_id
        UNION
        SELECT s.shippingcontainerid FROM stor.shipping_container s JOIN t ON s.sscc_parent = t.id
    )
    SELECT array_agg(id) INTO v_containers FROM t;

    UPDATE stor.shipping_container s
    SET billofgoods = coalesce(c.billofgoods, s.billofgoods),
        serial = coalesce(c.serial, s.serial),
        lotnumber = coalesce(c.lotnumber, s.lotnumber),
        suppliercontract = coalesce(c.suppliercontract, s.suppliercontract),
        suppliercontractabr = coalesce(c.suppliercontractabr, s.suppliercontractabr),
        comment = coalesce(c.comment, s.comment),
        expirationdate = coalesce(c.expirationdate, s.expirationdate),
        price = coalesce(c.price, s.price),
        vat_value = coalesce(c.vat_value, s.vat_value)
    WHERE s.shippingcontainerid = ANY (v_containers) AND s.shippingcontainerid <> p_id;

    UPDATE stor.element e
    SET packagetype = CASE WHEN c.billofgoods IS NOT NULL AND e.billofgoods IS DISTINCT FROM c.billofgoods
                           THEN coalesce((SELECT f.packagetype FROM pharm.product_form f
                                          WHERE f.billofgoods = c.billofgoods AND f.unitprice
                                          ORDER BY f.ordinalnumber LIMIT 1), e.packagetype)
                           ELSE e.packagetype END,
        billofgoods = coalesce(c.billofgoods, e.billofgoods),
        series = coalesce(c.serial, e.series),
        lotnumber = coalesce(c.lotnumber, e.lotnumber),
        comment = coalesce(c.comment, e.comment),
        expirationdate = coalesce(c.expirationdate, e.expirationdate),
        price = coalesce(c.price, e.price),
        vat = CASE WHEN v_vat >= 0 THEN v_vat ELSE e.vat END
    FROM stor.invoice_item ii
    WHERE ii.elementid = e.elementid AND ii.sscc = ANY (v_containers) AND ii.storageinvoice = c.storageinvoice;

    -- Totals in the goods' write-off package, as INVOICE_ITEM.RecalculateItem counts them.
    UPDATE stor.element e
    SET totalpackagetype = w.packagetype,
        totalapplicationcount = stor.fn_bg_amount(e.billofgoods, e.amount, e.packagetype, w.packagetype)
    FROM stor.invoice_item ii
    LEFT JOIN LATERAL (SELECT f.packagetype FROM stor.element x
                       JOIN pharm.product_form f ON f.billofgoods = x.billofgoods AND f.writeoff
                       WHERE x.elementid = ii.elementid ORDER BY f.ordinalnumber LIMIT 1) w ON true
    WHERE ii.elementid = e.elementid AND ii.sscc = ANY (v_containers) AND ii.storageinvoice = c.storageinvoice
      AND ii.prepareremains IS NULL AND w.packagetype IS NOT NULL;

    UPDATE stor.invoice_item ii
    SET suppliercontract = coalesce(c.suppliercontract, ii.suppliercontract),
        suppliercontractabr = coalesce(v_abr, ii.suppliercontractabr),
        sum = CASE WHEN e.price IS NOT NULL AND e.amount IS NOT NULL THEN e.amount * e.price ELSE ii.sum END
    FROM stor.element e
    WHERE e.elementid = ii.elementid AND ii.sscc = ANY (v_containers) AND ii.storageinvoice = c.storageinvoice;
END $$;

-- Helper: the shipping containers that an unpack message (MDLP schema 912, unit_unpack) sent for an object unpacks:
-- for an invoice every container of it (the invoice's unpack is recursive); for a container that container, and the
-- containers nested in it when it is unpacked recursively.
CREATE OR REPLACE FUNCTION stor.fn_unpack_containers(p_objid uuid)
RETURNS SETOF uuid LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN QUERY
    WITH RECURSIVE c(id) AS (
        SELECT s.shippingcontainerid FROM stor.shipping_container s
        WHERE s.storageinvoice = p_objid OR s.shippingcontainerid = p_objid
        UNION
        SELECT s.shippingcontainerid FROM stor.shipping_container s JOIN c ON s.sscc_parent = c.id
        WHERE EXISTS (SELECT 1 FROM stor.shipping_container r WHERE r.shippingcontainerid = p_objid AND r.recursive)
    )
    SELECT c.id FROM c;
END $$;

-- Keeps SHIPPING_CONTAINER.DisbandDocument (an unpack document exists for the container) when an unpack message
-- (schema 912) for the object p_id (a container or an invoice) is saved (p_delete = 0: set) or deleted (p_delete = 1:
-- cleared, unless another unpack message without a ticket error still covers the container).
CREATE OR REPLACE PROCEDURE stor.sp_SetDisbandDocumentToSSCC(p_id uuid, p_delete integer DEFAULT 0)
LANGUAGE plpgsql AS $$
BEGIN
    IF p_id IS NULL THEN
        RETURN;
    END IF;
    IF coalesce(p_delete, 0) = 0 THEN
        UPDATE stor.shipping_container SET disbanddocument = true
        WHERE shippingcontainerid IN (SELECT stor.fn_unpack_containers(p_id));
    ELSE
        UPDATE stor.shipping_container s SET disbanddocument = false
        WHERE s.shippingcontainerid IN (SELECT stor.fn_unpack_containers(p_id))
          AND NOT EXISTS (SELECT 1 FROM stor.mark_message m
                          WHERE m.schema = 912 AND m.objid IS NOT NULL AND NOT coalesce(m.tiketerror, false)
                            AND s.shippingcontainerid IN (SELECT stor.fn_unpack_containers(m.objid)));
    END IF;
END $$;

-- Gives (OUT p_markmessageid) the unpack message (schema 912) that covers the shipping container p_id: one sent for
-- the container, for a container it is nested in (recursive unpack) or for its invoice; the latest one without a
-- ticket error first; NULL when there is none.
CREATE OR REPLACE PROCEDURE stor.sp_GetUnpackMarkMessageForSSCC(p_id uuid, OUT p_markmessageid uuid)
LANGUAGE plpgsql AS $$
BEGIN
    WITH RECURSIVE a(id, parent, invoice) AS (
        SELECT shippingcontainerid, sscc_parent, storageinvoice FROM stor.shipping_container WHERE shippingcontainerid = p_id
        UNION
        SELECT s.shippingcontainerid, s.sscc_parent, s.storageinvoice
        FROM stor.shipping_container s JOIN a ON s.shippingcontainerid = a.parent
    )
    SELECT m.markmessageid INTO p_markmessageid
    FROM stor.mark_message m
    WHERE m.schema = 912
      AND m.objid IN (SELECT id FROM a UNION SELECT invoice FROM a WHERE invoice IS NOT NULL)
      AND p_id IN (SELECT stor.fn_unpack_containers(m.objid))
    ORDER BY coalesce(m.tiketerror, false), m.createdate DESC NULLS LAST
    LIMIT 1;
END $$;

-- Deletes an MDLP inventory document with its elements.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteMdlpInventoryDocumentProcess(p_id uuid)
LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM stor.mdlp_inventory_elements WHERE mdlpinventorydocument = p_id;
    DELETE FROM stor.mdlp_inventory_document WHERE mdlpinventorydocumentid = p_id;
END $$;

------------------------------------------------------------------------------------------------------------------------
-- Contracts, supplier applications and inventory documents: their calculated values
------------------------------------------------------------------------------------------------------------------------

-- Helper: how much of a contract position's goods the contract's posted invoices of one kind moved, in the position's
-- package: the lines linked to the position, or else of its contract and goods. p_return: the write-offs to the
-- supplier (a write-off with its supplier set); otherwise the receipts from the supplier (not made from a transfer).
CREATE OR REPLACE FUNCTION stor.fn_contract_elements_moved(p_contractelementsid uuid, p_return boolean)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT coalesce(sum(CASE WHEN e.packagetype = ce.packagetype THEN e.amount
                             ELSE stor.fn_bg_amount(ce.billofgoods, e.amount, e.packagetype, ce.packagetype) END), 0)
    FROM stor.contract_elements ce
    JOIN stor.invoice_item i ON i.contractelements = ce.contractelementsid
                             OR (i.contractelements IS NULL AND i.suppliercontract = ce.suppliercontract)
    JOIN stor.element e ON e.elementid = i.elementid AND e.billofgoods = ce.billofgoods
    JOIN stor.storage_invoice s ON s.invoiceid = i.storageinvoice AND s.state = 1
    LEFT JOIN stor.storage_invoice_add a ON a.invoiceid = s.invoiceid
    LEFT JOIN stor.invoice_write_off w ON w.invoiceid = s.invoiceid
    WHERE ce.contractelementsid = p_contractelementsid
      AND CASE WHEN p_return THEN w.goodssupplier IS NOT NULL
               ELSE a.invoiceid IS NOT NULL AND a.invoicewriteoffbetweenstorage IS NULL END;
$$;

-- STOR.CONTRACT_ELEMENTS.ComeGoods, Return and Balance: what came of a position, what went back to the supplier, and
-- what is still to come (Amount - ComeGoods + Return: 0 all came, below 0 more came than agreed).
CREATE OR REPLACE FUNCTION stor.contract_elements_comegoods(p_contractelementsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT stor.fn_contract_elements_moved(p_contractelementsid, false);
$$;

CREATE OR REPLACE FUNCTION stor.contract_elements_return(p_contractelementsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT stor.fn_contract_elements_moved(p_contractelementsid, true);
$$;

CREATE OR REPLACE FUNCTION stor.contract_elements_balance(p_contractelementsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT coalesce(ce.amount, 0) - stor.contract_elements_comegoods(ce.contractelementsid)
           + stor.contract_elements_return(ce.contractelementsid)
    FROM stor.contract_elements ce WHERE ce.contractelementsid = p_contractelementsid;
$$;

-- STOR.SUPPLIER_CONTRACT.Amount and TotalSum: the quantity and the sum of its positions.
CREATE OR REPLACE FUNCTION stor.supplier_contract_amount(p_suppliercontractid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT sum(ce.amount) FROM stor.contract_elements ce WHERE ce.suppliercontract = p_suppliercontractid;
$$;

CREATE OR REPLACE FUNCTION stor.supplier_contract_totalsum(p_suppliercontractid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT sum(ce.sum) FROM stor.contract_elements ce WHERE ce.suppliercontract = p_suppliercontractid;
$$;

-- STOR.SUPPLIER_APPLICATION_ITEMS.Sum (Amount * Price), and SUPPLIER_APPLICATION.Sum and Amount: its items' sums and
-- amounts.
CREATE OR REPLACE FUNCTION stor.supplier_application_items_sum(p_supplierapplicationitemsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT i.amount * i.price FROM stor.supplier_application_items i WHERE i.supplierapplicationitemsid = p_supplierapplicationitemsid;
$$;

CREATE OR REPLACE FUNCTION stor.supplier_application_sum(p_supplierapplicationid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT sum(stor.supplier_application_items_sum(i.supplierapplicationitemsid)) FROM stor.supplier_application_items i
    WHERE i.supplierapplication = p_supplierapplicationid;
$$;

CREATE OR REPLACE FUNCTION stor.supplier_application_amount(p_supplierapplicationid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT sum(i.amount) FROM stor.supplier_application_items i WHERE i.supplierapplication = p_supplierapplicationid;
$$;

-- STOR.INVENTORY_ELEMENTS.Sum ("Сумма по учету": the count by the books in its price's package at the price), and
-- INVENTORY_DOCUMENT.Sum and Amount: its elements' sums and counts by the books.
CREATE OR REPLACE FUNCTION stor.inventory_elements_sum(p_inventoryelementsid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT e.accountingnumberprice * e.price FROM stor.inventory_elements e WHERE e.inventoryelementsid = p_inventoryelementsid;
$$;

CREATE OR REPLACE FUNCTION stor.inventory_document_sum(p_inventorydocumentid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT sum(stor.inventory_elements_sum(e.inventoryelementsid)) FROM stor.inventory_elements e
    WHERE e.inventorydocument = p_inventorydocumentid;
$$;

CREATE OR REPLACE FUNCTION stor.inventory_document_amount(p_inventorydocumentid uuid)
RETURNS numeric LANGUAGE sql STABLE AS $$
    SELECT sum(e.accountingnumberprice) FROM stor.inventory_elements e WHERE e.inventorydocument = p_inventorydocumentid;
$$;

------------------------------------------------------------------------------------------------------------------------
-- Import of supply contracts and receipts from DBF files
------------------------------------------------------------------------------------------------------------------------
-- The import forms send DBF files (cp866 unless the file names its code page); the server loads them into
-- idb.supplier_contract (contracts) or idb.storage_invoice (receipts), one column per DBF field plus filenamecolumn,
-- then calls Prepare and Load; the user then applies (sp_ImportContract / sp_ImportInvoice) or clears
-- (sp_DeleteImport...) the rows staged for him (STOR.IMPORT_CONTRACT / STOR.IMPORT_INVOICE, whose Error tells why a
-- row cannot be applied). One DBF record is one line (goods) of a document; records with the same document keys make
-- one document. Field names are case-insensitive; text fields may hold numbers and dates (dates as YYYY-MM-DD or
-- DD.MM.YYYY, decimal comma or point).
--
-- Contracts (idb.supplier_contract) -> STOR.SUPPLIER_CONTRACT with its STOR.CONTRACT_ELEMENTS:
--   NUMBER    C  contract number                                   required; with DATE and INN the document key
--   DATE      D  contract date                                     required
--   INN       C  supplier's INN (STOR.GOODS_SUPPLIER.Inn)          optional
--   OTHERID   N  the contract's number in another system           optional
--   COMMENT   C  comment of the contract                           optional
--   ABR       C  source of financing (STOR.SUPPLIER_CONTRACT_ABR)  required
--   PAYTYPE   N  payment type code (STOR.PAYMENT_TYPE.Code)        optional; else the one of ABR
--   GTIN      C  goods' GTIN or EAN (PHARM.BILL_OF_GOODS)          GTIN or SGTIN required
--   SGTIN     C  a marking code of the goods (its GTIN is used)    optional
--   PACKAGE   C  package type code or name (PHARM.PACKAGE_TYPE)    optional; else the goods' unit-price package
--   AMOUNT    N  amount in that package                            required, above 0
--   PRICE     N  price of one package                              PRICE or SUM required
--   SUM       N  sum of the line                                   optional; else AMOUNT * PRICE
--   VAT       N  VAT rate in percent: 0, 10, 18 or 20              optional; else 10
--   LOTNUMBER N  lot number of the line                            optional
--
-- Receipts (idb.storage_invoice) -> STOR.STORAGE_INVOICE_ADD with its STOR.INVOICE_ITEMs (not posted):
--   NUMBER    C  invoice number                                    required; with DATE, STORAGE, SENDER and
--   DATE      D  invoice date                                      required  CONTRACT the document key
--   STORAGE   C  receiving storage's number or name                optional when the user has one storage
--   SENDER    C  sending storage's number or name                  optional
--   CONTRACT  C  supplier contract number (STOR.SUPPLIER_CONTRACT) required
--   CONTRDATE D  that contract's date                              optional; else the latest with that number
--   SHIPDATE  D  shipment date                                     optional
--   SHIPNUMBER C shipment document number                          optional
--   GTIN, SGTIN, PACKAGE, AMOUNT, PRICE, SUM  as for contracts     (SGTIN is kept as the item's marking code)
--   VAT       N  VAT rate in percent: 0, 10, 18 or 20              optional; else the contract line's
--   SERIES    C  series                                            optional
--   EXPDATE   D  expiration date                                   optional
--   LOTNUMBER N  lot number                                        optional; else the contract line's
--   COMMENT   C  comment of the line                               optional
------------------------------------------------------------------------------------------------------------------------

-- Helper: a number from an imported text (spaces dropped, decimal comma or point); NULL when it is none.
CREATE OR REPLACE FUNCTION stor.fn_import_number(p_text text)
RETURNS numeric LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE
    v text := replace(replace(btrim(p_text), ' ', ''), ',', '.');
BEGIN
    IF v ~ '^[-+]?[0-9]+(\.[0-9]*)?$' OR v ~ '^[-+]?\.[0-9]+$' THEN
        RETURN v::numeric;
    END IF;
    RETURN NULL;
END $$;

-- Helper: a date from an imported text (YYYY-MM-DD with an optional time, or DD.MM.YYYY); NULL when it is none.
CREATE OR REPLACE FUNCTION stor.fn_import_date(p_text text)
RETURNS timestamp LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE
    v text := btrim(p_text);
BEGIN
    IF v ~ '^[0-9]{4}-[0-9]{2}-[0-9]{2}([ T][0-9]{2}:[0-9]{2}(:[0-9]{2}(\.[0-9]+)?)?)?$' THEN
        RETURN replace(v, 'T', ' ')::timestamp;
    ELSIF v ~ '^[0-9]{1,2}\.[0-9]{1,2}\.[0-9]{4}$' THEN
        RETURN make_date(split_part(v, '.', 3)::integer, split_part(v, '.', 2)::integer, split_part(v, '.', 1)::integer);
    END IF;
    RETURN NULL;
EXCEPTION WHEN datetime_field_overflow OR invalid_datetime_format THEN
    RETURN NULL;
END $$;

-- Helper: the VAT choice (0, 1, 2, 3) of an imported rate in percent (0, 10, 18, 20; "без НДС" is 0); NULL when the
-- text is empty, -1 when it is no such rate.
CREATE OR REPLACE FUNCTION stor.fn_import_vat(p_text text)
RETURNS integer LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE
    v text := nullif(btrim(replace(p_text, '%', '')), '');
BEGIN
    IF v IS NULL THEN
        RETURN NULL;
    END IF;
    IF lower(v) LIKE 'без%' THEN
        RETURN 0;
    END IF;
    RETURN CASE stor.fn_import_number(v) WHEN 0 THEN 0 WHEN 10 THEN 1 WHEN 18 THEN 2 WHEN 20 THEN 3 ELSE -1 END;
END $$;

-- Helper: the name of the user's file from the name of the server's temporary copy ("name_<guid>.dbf").
CREATE OR REPLACE FUNCTION stor.fn_import_file_name(p_text text)
RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
BEGIN
    RETURN regexp_replace(p_text, '_[0-9a-f]{8}-[0-9a-f]{4}-[0-9a-f]{4}-[0-9a-f]{4}-[0-9a-f]{12}(\.dbf)$', '\1', 'i');
END $$;

-- Helper: the goods of a GTIN (or EAN; leading zeros do not count) or, without one, of the GTIN in a marking code.
CREATE OR REPLACE FUNCTION stor.fn_import_goods(p_gtin text, p_sgtin text)
RETURNS uuid LANGUAGE plpgsql STABLE AS $$
DECLARE
    v_gtin   text := nullif(btrim(p_gtin), '');
    v_sgtin  text := nullif(btrim(p_sgtin), '');
    v_result uuid;
BEGIN
    IF v_gtin IS NULL AND v_sgtin IS NOT NULL THEN
        v_gtin := CASE WHEN v_sgtin ~ '^01[0-9]{14}21' THEN substr(v_sgtin, 3, 14) ELSE left(v_sgtin, 14) END;
    END IF;
    IF v_gtin IS NULL THEN
        RETURN NULL;
    END IF;
    SELECT billofgoodsid INTO v_result FROM pharm.bill_of_goods
    WHERE ltrim(gtin, '0') = ltrim(v_gtin, '0') OR ltrim(ean, '0') = ltrim(v_gtin, '0')
    ORDER BY (ltrim(gtin, '0') = ltrim(v_gtin, '0')) DESC, name
    LIMIT 1;
    RETURN v_result;
END $$;

-- Helper: the package type of an imported code or name; without one, the goods' unit-price package (else its
-- write-off package).
CREATE OR REPLACE FUNCTION stor.fn_import_package(p_billofgoods uuid, p_text text)
RETURNS uuid LANGUAGE plpgsql STABLE AS $$
DECLARE
    v        text := nullif(btrim(p_text), '');
    v_result uuid;
BEGIN
    IF v IS NOT NULL THEN
        SELECT packagetypeid INTO v_result FROM pharm.package_type
        WHERE btrim(code) = v OR lower(rtrim(btrim(name), '.')) = lower(rtrim(v, '.'))
        ORDER BY (btrim(code) = v) DESC
        LIMIT 1;
        RETURN v_result;
    END IF;
    SELECT packagetype INTO v_result FROM pharm.product_form
    WHERE billofgoods = p_billofgoods AND (unitprice OR writeoff)
    ORDER BY unitprice DESC, ordinalnumber
    LIMIT 1;
    RETURN v_result;
END $$;

-- Helper: deletes the given staged import rows (STOR.IMPORT_ELEMENTS and its subtype rows).
CREATE OR REPLACE FUNCTION stor.fn_delete_import_rows(p_ids uuid[])
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    DELETE FROM stor.import_contract WHERE importelementsid = ANY (p_ids);
    DELETE FROM stor.import_invoice WHERE importelementsid = ANY (p_ids);
    DELETE FROM stor.import_elements WHERE importelementsid = ANY (p_ids);
END $$;

-- Checks the loaded contract file (idb.supplier_contract) has the fields the import needs, and drops the rows the
-- user staged earlier from files of the same names (a file loaded again replaces its rows).
CREATE OR REPLACE PROCEDURE stor.sp_PrepareImportContract(p_userid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_columns text[];
    v_missing text[];
BEGIN
    IF to_regclass('idb.supplier_contract') IS NULL THEN
        RAISE EXCEPTION 'Нет загруженных данных договоров (idb.supplier_contract)';
    END IF;
    v_columns := ARRAY(SELECT column_name::text FROM information_schema.columns
                       WHERE table_schema = 'idb' AND table_name = 'supplier_contract');
    v_missing := ARRAY(SELECT upper(x) FROM unnest(ARRAY['number', 'date', 'abr', 'amount']) x WHERE x <> ALL (v_columns));
    IF NOT v_columns && ARRAY['gtin', 'sgtin'] THEN
        v_missing := v_missing || 'GTIN'::text;
    END IF;
    IF NOT v_columns && ARRAY['price', 'sum'] THEN
        v_missing := v_missing || 'PRICE'::text;
    END IF;
    IF cardinality(v_missing) > 0 THEN
        RAISE EXCEPTION 'В файле договоров нет полей: %', array_to_string(v_missing, ', ');
    END IF;
    PERFORM stor.fn_delete_import_rows(ARRAY(
        SELECT e.importelementsid FROM stor.import_elements e
        WHERE e.users = p_userid AND e.objecttype = 'STOR.IMPORT_CONTRACT'
          AND e.filename IN (SELECT stor.fn_import_file_name(to_jsonb(t) ->> 'filenamecolumn') FROM idb.supplier_contract t)));
END $$;

-- Stages the records of the loaded contract file for the user as STOR.IMPORT_CONTRACT rows: finds the supplier,
-- source of financing, payment type, goods and package; notes in Error what is missing or wrong (also a contract of
-- the same number, date and supplier that exists already); gives the rows of one contract one SupplierContractID
-- (the one of rows of that contract staged earlier, if any).
CREATE OR REPLACE PROCEDURE stor.sp_LoadImportContract(p_userid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_now      timestamp := localtimestamp;
    r          record;
    j          jsonb;
    v_id       uuid;
    v_errors   text[];
    v_number   text;
    v_date     timestamp;
    v_inn      text;
    v_supplier uuid;
    v_otherid  numeric;
    v_abr      text;
    v_abrpay   integer;
    v_paytext  text;
    v_paytype  integer;
    v_goods    uuid;
    v_package  uuid;
    v_amount   numeric;
    v_price    numeric;
    v_sum      numeric;
    v_vat      integer;
    v_lot      numeric;
BEGIN
    FOR r IN SELECT to_jsonb(t) AS j FROM idb.supplier_contract t LOOP
        j := r.j;
        -- A record with no field filled is skipped.
        CONTINUE WHEN NOT EXISTS (SELECT 1 FROM jsonb_each_text(j) x
                                  WHERE x.key <> 'filenamecolumn' AND btrim(x.value) <> '');
        v_errors := '{}';
        v_number := nullif(btrim(j ->> 'number'), '');
        v_date := stor.fn_import_date(j ->> 'date');
        v_inn := nullif(btrim(j ->> 'inn'), '');
        v_abr := nullif(btrim(j ->> 'abr'), '');
        v_paytext := nullif(btrim(j ->> 'paytype'), '');
        v_amount := stor.fn_import_number(j ->> 'amount');
        v_price := stor.fn_import_number(j ->> 'price');
        v_sum := stor.fn_import_number(j ->> 'sum');
        v_vat := stor.fn_import_vat(j ->> 'vat');
        v_otherid := stor.fn_import_number(j ->> 'otherid');
        v_lot := stor.fn_import_number(j ->> 'lotnumber');

        IF v_number IS NULL THEN
            v_errors := v_errors || 'не указан номер договора (NUMBER)'::text;
        END IF;
        IF v_date IS NULL THEN
            v_errors := v_errors || 'не указана или неверна дата договора (DATE)'::text;
        END IF;
        v_supplier := NULL;
        IF v_inn IS NOT NULL THEN
            SELECT goodssupplierid INTO v_supplier FROM stor.goods_supplier
            WHERE btrim(inn) = v_inn ORDER BY coalesce(actual, false) DESC, name LIMIT 1;
            IF v_supplier IS NULL THEN
                v_errors := v_errors || format('поставщик с ИНН %s не найден', v_inn);
            END IF;
        END IF;
        v_abrpay := NULL;
        IF v_abr IS NULL THEN
            v_errors := v_errors || 'не указан источник финансирования (ABR)'::text;
        ELSE
            SELECT abr, paymenttype INTO v_abr, v_abrpay FROM stor.supplier_contract_abr
            WHERE upper(abr) = upper(v_abr) ORDER BY abr = v_abr DESC LIMIT 1;
            IF NOT FOUND THEN
                v_errors := v_errors || format('источник финансирования %s не найден', btrim(j ->> 'abr'));
                v_abr := NULL;
            END IF;
        END IF;
        v_paytype := v_abrpay;
        IF v_paytext IS NOT NULL THEN
            SELECT code INTO v_paytype FROM stor.payment_type
            WHERE code = stor.fn_import_number(v_paytext) OR lower(btrim(name)) = lower(v_paytext)
            LIMIT 1;
            IF NOT FOUND THEN
                v_errors := v_errors || format('вид оплаты %s не найден', v_paytext);
                v_paytype := NULL;
            END IF;
        END IF;
        v_goods := stor.fn_import_goods(j ->> 'gtin', j ->> 'sgtin');
        IF v_goods IS NULL THEN
            v_errors := v_errors || format('товар с GTIN %s не найден', coalesce(nullif(btrim(j ->> 'gtin'), ''), nullif(btrim(j ->> 'sgtin'), ''), '(пусто)'));
        END IF;
        v_package := stor.fn_import_package(v_goods, j ->> 'package');
        IF v_package IS NULL AND v_goods IS NOT NULL THEN
            v_errors := v_errors || format('вид упаковки %s не найден', coalesce(nullif(btrim(j ->> 'package'), ''), '(у товара нет форм выпуска)'));
        END IF;
        IF v_amount IS NULL OR v_amount <= 0 THEN
            v_errors := v_errors || 'количество (AMOUNT) не указано или не больше 0'::text;
        END IF;
        IF v_price IS NULL AND v_sum IS NOT NULL AND v_amount > 0 THEN
            v_price := round(v_sum / v_amount, 2);
        END IF;
        IF v_price IS NULL OR v_price < 0 THEN
            v_errors := v_errors || 'не указана цена (PRICE) или сумма (SUM)'::text;
        END IF;
        v_sum := coalesce(v_sum, v_amount * v_price);
        IF v_vat = -1 THEN
            v_errors := v_errors || format('неверная ставка НДС %s', btrim(j ->> 'vat'));
        END IF;
        IF nullif(btrim(j ->> 'otherid'), '') IS NOT NULL AND (v_otherid IS NULL OR v_otherid <> trunc(v_otherid)) THEN
            v_errors := v_errors || 'неверный номер в другой системе (OTHERID)'::text;
            v_otherid := NULL;
        END IF;
        IF nullif(btrim(j ->> 'lotnumber'), '') IS NOT NULL AND (v_lot IS NULL OR v_lot <> trunc(v_lot)) THEN
            v_errors := v_errors || 'неверный номер лота (LOTNUMBER)'::text;
            v_lot := NULL;
        END IF;

        v_id := gen_random_uuid();
        INSERT INTO stor.import_elements (importelementsid, objecttype, error, loaddate, filename, users)
        VALUES (v_id, 'STOR.IMPORT_CONTRACT', nullif(array_to_string(v_errors, '; '), ''), v_now,
                stor.fn_import_file_name(j ->> 'filenamecolumn'), p_userid);
        INSERT INTO stor.import_contract (importelementsid, suppliercontractid, date, number, comment, amount, price, sum,
                                         lotnumber, otherid, paytype, abr, gtin, sgtin, vat, goodssupplier, paymenttype,
                                         packagetype, billofgoods)
        VALUES (v_id, NULL, v_date, v_number, nullif(btrim(j ->> 'comment'), ''), v_amount, v_price, v_sum,
                v_lot::integer, v_otherid::integer, v_paytext, v_abr, nullif(btrim(j ->> 'gtin'), ''),
                nullif(btrim(j ->> 'sgtin'), ''), CASE WHEN v_vat >= 0 THEN v_vat ELSE 1 END, v_supplier, v_paytype,
                v_package, v_goods);
    END LOOP;

    -- One key per contract (number, date, supplier), the one of its rows staged earlier if there are any.
    UPDATE stor.import_contract c
    SET suppliercontractid = coalesce(
            (SELECT o.suppliercontractid FROM stor.import_contract o
             JOIN stor.import_elements oe ON oe.importelementsid = o.importelementsid
             WHERE oe.users = p_userid AND o.suppliercontractid IS NOT NULL
               AND o.number IS NOT DISTINCT FROM g.number AND o.date IS NOT DISTINCT FROM g.date
               AND o.goodssupplier IS NOT DISTINCT FROM g.goodssupplier
             LIMIT 1),
            g.id)
    FROM (SELECT DISTINCT ON (n.number, n.date, n.goodssupplier) n.number, n.date, n.goodssupplier, gen_random_uuid() AS id
          FROM stor.import_contract n
          JOIN stor.import_elements ne ON ne.importelementsid = n.importelementsid
          WHERE ne.users = p_userid AND n.suppliercontractid IS NULL) g,
         stor.import_elements e
    WHERE e.importelementsid = c.importelementsid AND e.users = p_userid AND c.suppliercontractid IS NULL
      AND c.number IS NOT DISTINCT FROM g.number AND c.date IS NOT DISTINCT FROM g.date
      AND c.goodssupplier IS NOT DISTINCT FROM g.goodssupplier;

    UPDATE stor.import_elements e
    SET error = concat_ws('; ', e.error, 'такой договор уже есть')
    FROM stor.import_contract c
    WHERE c.importelementsid = e.importelementsid AND e.users = p_userid AND e.loaddate = v_now
      AND EXISTS (SELECT 1 FROM stor.supplier_contract s
                  WHERE btrim(s.number) = c.number AND s.date::date = c.date::date
                    AND s.goodssupplier IS NOT DISTINCT FROM c.goodssupplier);
END $$;

-- Applies the user's staged contracts: each contract whose rows all have no Error (and that does not exist yet)
-- becomes a STOR.SUPPLIER_CONTRACT with one STOR.CONTRACT_ELEMENTS per row; its staged rows are then removed. Rows
-- that cannot be applied stay, with their Error.
CREATE OR REPLACE PROCEDURE stor.sp_ImportContract(p_userid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    g     record;
    v_ids uuid[];
BEGIN
    FOR g IN SELECT c.suppliercontractid AS id
             FROM stor.import_contract c
             JOIN stor.import_elements e ON e.importelementsid = c.importelementsid
             WHERE e.users = p_userid AND c.suppliercontractid IS NOT NULL
             GROUP BY c.suppliercontractid
             HAVING bool_and(e.error IS NULL) LOOP
        v_ids := ARRAY(SELECT c.importelementsid FROM stor.import_contract c
                       JOIN stor.import_elements e ON e.importelementsid = c.importelementsid
                       WHERE e.users = p_userid AND c.suppliercontractid = g.id);
        IF EXISTS (SELECT 1 FROM stor.supplier_contract s JOIN stor.import_contract c ON c.importelementsid = v_ids[1]
                   WHERE s.suppliercontractid = g.id
                      OR (btrim(s.number) = c.number AND s.date::date = c.date::date
                          AND s.goodssupplier IS NOT DISTINCT FROM c.goodssupplier)) THEN
            UPDATE stor.import_elements SET error = 'такой договор уже есть' WHERE importelementsid = ANY (v_ids);
            CONTINUE;
        END IF;

        INSERT INTO stor.supplier_contract (suppliercontractid, objecttype, date, number, comment, otherid, sum,
                                            typeofcontract, paymenttype, goodssupplier, suppliercontractabr)
        SELECT g.id, 'STOR.SUPPLIER_CONTRACT', min(c.date), min(c.number), min(c.comment), min(c.otherid),
               sum(c.sum), 0,
               (array_agg(c.paymenttype) FILTER (WHERE c.paymenttype IS NOT NULL))[1],
               (array_agg(c.goodssupplier) FILTER (WHERE c.goodssupplier IS NOT NULL))[1],
               (array_agg(c.abr) FILTER (WHERE c.abr IS NOT NULL))[1]
        FROM stor.import_contract c
        WHERE c.importelementsid = ANY (v_ids);

        INSERT INTO stor.contract_elements (contractelementsid, objecttype, amount, price, sum, lotnumber, ordinalnumber,
                                            vat, suppliercontract, packagetype, billofgoods, suppliercontractabr)
        SELECT gen_random_uuid(), 'STOR.CONTRACT_ELEMENTS', c.amount, c.price, c.sum, c.lotnumber,
               row_number() OVER (ORDER BY e.loaddate, e.filename, b.name, c.importelementsid), c.vat, g.id,
               c.packagetype, c.billofgoods, c.abr
        FROM stor.import_contract c
        JOIN stor.import_elements e ON e.importelementsid = c.importelementsid
        LEFT JOIN pharm.bill_of_goods b ON b.billofgoodsid = c.billofgoods
        WHERE c.importelementsid = ANY (v_ids);

        PERFORM stor.fn_delete_import_rows(v_ids);
    END LOOP;
END $$;

-- Removes all the contract rows the user has staged.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteImportContract(p_userid uuid)
LANGUAGE plpgsql AS $$
BEGIN
    PERFORM stor.fn_delete_import_rows(ARRAY(SELECT importelementsid FROM stor.import_elements
                                       WHERE users = p_userid AND objecttype = 'STOR.IMPORT_CONTRACT'));
END $$;

-- Checks the loaded receipt file (idb.storage_invoice) has the fields the import needs, and drops the rows the user
-- staged earlier from files of the same names (a file loaded again replaces its rows).
CREATE OR REPLACE PROCEDURE stor.sp_PrepareImportInvoice(p_userid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_columns text[];
    v_missing text[];
BEGIN
    IF to_regclass('idb.storage_invoice') IS NULL THEN
        RAISE EXCEPTION 'Нет загруженных данных накладных (idb.storage_invoice)';
    END IF;
    v_columns := ARRAY(SELECT column_name::text FROM information_schema.columns
                       WHERE table_schema = 'idb' AND table_name = 'storage_invoice');
    v_missing := ARRAY(SELECT upper(x) FROM unnest(ARRAY['number', 'date', 'contract', 'amount']) x WHERE x <> ALL (v_columns));
    IF NOT v_columns && ARRAY['gtin', 'sgtin'] THEN
        v_missing := v_missing || 'GTIN'::text;
    END IF;
    IF NOT v_columns && ARRAY['price', 'sum'] THEN
        v_missing := v_missing || 'PRICE'::text;
    END IF;
    IF cardinality(v_missing) > 0 THEN
        RAISE EXCEPTION 'В файле накладных нет полей: %', array_to_string(v_missing, ', ');
    END IF;
    PERFORM stor.fn_delete_import_rows(ARRAY(
        SELECT e.importelementsid FROM stor.import_elements e
        WHERE e.users = p_userid AND e.objecttype = 'STOR.IMPORT_INVOICE'
          AND e.filename IN (SELECT stor.fn_import_file_name(to_jsonb(t) ->> 'filenamecolumn') FROM idb.storage_invoice t)));
END $$;

-- Stages the records of the loaded receipt file for the user as STOR.IMPORT_INVOICE rows: finds the storage (else the
-- user's only storage), its responsible person, the sender, the contract, goods and package; notes in Error what is
-- missing or wrong (also an invoice of the same number and date on that storage that exists already); gives the rows
-- of one invoice one InvoiceId (the one of rows of that invoice staged earlier, if any).
CREATE OR REPLACE PROCEDURE stor.sp_LoadImportInvoice(p_userid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    v_now       timestamp := localtimestamp;
    r           record;
    j           jsonb;
    v_id        uuid;
    v_errors    text[];
    v_number    text;
    v_date      timestamp;
    v_text      text;
    v_storage   uuid;
    v_post      uuid;
    v_sender    uuid;
    v_contract  uuid;
    v_contrdate timestamp;
    v_abr       text;
    v_goods     uuid;
    v_package   uuid;
    v_amount    numeric;
    v_price     numeric;
    v_sum       numeric;
    v_vat       integer;
    v_lot       numeric;
    v_element   record;
BEGIN
    FOR r IN SELECT to_jsonb(t) AS j FROM idb.storage_invoice t LOOP
        j := r.j;
        CONTINUE WHEN NOT EXISTS (SELECT 1 FROM jsonb_each_text(j) x
                                  WHERE x.key <> 'filenamecolumn' AND btrim(x.value) <> '');
        v_errors := '{}';
        v_number := nullif(btrim(j ->> 'number'), '');
        v_date := stor.fn_import_date(j ->> 'date');
        v_amount := stor.fn_import_number(j ->> 'amount');
        v_price := stor.fn_import_number(j ->> 'price');
        v_sum := stor.fn_import_number(j ->> 'sum');
        v_vat := stor.fn_import_vat(j ->> 'vat');
        v_lot := stor.fn_import_number(j ->> 'lotnumber');

        IF v_number IS NULL THEN
            v_errors := v_errors || 'не указан номер накладной (NUMBER)'::text;
        END IF;
        IF v_date IS NULL THEN
            v_errors := v_errors || 'не указана или неверна дата накладной (DATE)'::text;
        END IF;

        v_storage := NULL;
        v_text := nullif(btrim(j ->> 'storage'), '');
        IF v_text IS NOT NULL THEN
            SELECT storageid INTO v_storage FROM stor.storage
            WHERE btrim(number) = v_text OR lower(btrim(name)) = lower(v_text)
            ORDER BY btrim(number) = v_text DESC LIMIT 1;
            IF v_storage IS NULL THEN
                v_errors := v_errors || format('склад %s не найден', v_text);
            END IF;
        ELSIF (SELECT count(DISTINCT storage) FROM stor.user_storage_link WHERE users = p_userid) = 1 THEN
            SELECT storage INTO v_storage FROM stor.user_storage_link WHERE users = p_userid LIMIT 1;
        ELSE
            v_errors := v_errors || 'не указан склад (STORAGE)'::text;
        END IF;
        SELECT responsibleperson INTO v_post FROM stor.storage WHERE storageid = v_storage;

        v_sender := NULL;
        v_text := nullif(btrim(j ->> 'sender'), '');
        IF v_text IS NOT NULL THEN
            SELECT storageid INTO v_sender FROM stor.storage
            WHERE btrim(number) = v_text OR lower(btrim(name)) = lower(v_text)
            ORDER BY btrim(number) = v_text DESC LIMIT 1;
            IF v_sender IS NULL THEN
                v_errors := v_errors || format('склад-отправитель %s не найден', v_text);
            END IF;
        END IF;

        v_contract := NULL;
        v_abr := NULL;
        v_text := nullif(btrim(j ->> 'contract'), '');
        v_contrdate := stor.fn_import_date(j ->> 'contrdate');
        IF v_text IS NULL THEN
            v_errors := v_errors || 'не указан договор (CONTRACT)'::text;
        ELSE
            SELECT suppliercontractid, suppliercontractabr INTO v_contract, v_abr FROM stor.supplier_contract
            WHERE btrim(number) = v_text AND (v_contrdate IS NULL OR date::date = v_contrdate::date)
            ORDER BY date DESC NULLS LAST LIMIT 1;
            IF v_contract IS NULL THEN
                v_errors := v_errors || format('договор %s не найден', v_text);
            ELSIF v_abr IS NULL THEN
                v_errors := v_errors || format('у договора %s не указан источник финансирования', v_text);
            END IF;
        END IF;

        v_goods := stor.fn_import_goods(j ->> 'gtin', j ->> 'sgtin');
        IF v_goods IS NULL THEN
            v_errors := v_errors || format('товар с GTIN %s не найден', coalesce(nullif(btrim(j ->> 'gtin'), ''), nullif(btrim(j ->> 'sgtin'), ''), '(пусто)'));
        END IF;
        v_package := stor.fn_import_package(v_goods, j ->> 'package');
        IF v_package IS NULL AND v_goods IS NOT NULL THEN
            v_errors := v_errors || format('вид упаковки %s не найден', coalesce(nullif(btrim(j ->> 'package'), ''), '(у товара нет форм выпуска)'));
        END IF;
        IF v_amount IS NULL OR v_amount <= 0 THEN
            v_errors := v_errors || 'количество (AMOUNT) не указано или не больше 0'::text;
        END IF;
        IF v_price IS NULL AND v_sum IS NOT NULL AND v_amount > 0 THEN
            v_price := round(v_sum / v_amount, 2);
        END IF;
        IF v_price IS NULL OR v_price < 0 THEN
            v_errors := v_errors || 'не указана цена (PRICE) или сумма (SUM)'::text;
        END IF;
        v_sum := coalesce(v_sum, v_amount * v_price);
        IF v_vat = -1 THEN
            v_errors := v_errors || format('неверная ставка НДС %s', btrim(j ->> 'vat'));
        END IF;
        IF nullif(btrim(j ->> 'lotnumber'), '') IS NOT NULL AND (v_lot IS NULL OR v_lot <> trunc(v_lot)) THEN
            v_errors := v_errors || 'неверный номер лота (LOTNUMBER)'::text;
            v_lot := NULL;
        END IF;
        IF nullif(btrim(j ->> 'expdate'), '') IS NOT NULL AND stor.fn_import_date(j ->> 'expdate') IS NULL THEN
            v_errors := v_errors || 'неверный срок годности (EXPDATE)'::text;
        END IF;
        IF nullif(btrim(j ->> 'shipdate'), '') IS NOT NULL AND stor.fn_import_date(j ->> 'shipdate') IS NULL THEN
            v_errors := v_errors || 'неверная дата отгрузки (SHIPDATE)'::text;
        END IF;

        -- The contract's line of these goods gives the lot and VAT the file leaves out.
        SELECT ce.lotnumber, ce.vat INTO v_element FROM stor.contract_elements ce
        WHERE ce.suppliercontract = v_contract AND ce.billofgoods = v_goods
          AND (v_lot IS NULL OR ce.lotnumber = v_lot)
        ORDER BY ce.ordinalnumber LIMIT 1;

        v_id := gen_random_uuid();
        INSERT INTO stor.import_elements (importelementsid, objecttype, error, loaddate, filename, users)
        VALUES (v_id, 'STOR.IMPORT_INVOICE', nullif(array_to_string(v_errors, '; '), ''), v_now,
                stor.fn_import_file_name(j ->> 'filenamecolumn'), p_userid);
        INSERT INTO stor.import_invoice (importelementsid, invoiceid, invoicenumber, invoicedate, amount, lotnumber, series,
                                        price, sum, expirationdate, comment, gtin, sgtin, shipmentdate,
                                        shipmentdocumentnumber, vat, storage, post, billofgoods, packagetype,
                                        suppliercontract, sender)
        VALUES (v_id, NULL, v_number, v_date, v_amount, coalesce(v_lot::integer, v_element.lotnumber),
                nullif(btrim(j ->> 'series'), ''), v_price, v_sum, stor.fn_import_date(j ->> 'expdate'),
                nullif(btrim(j ->> 'comment'), ''), nullif(btrim(j ->> 'gtin'), ''), nullif(btrim(j ->> 'sgtin'), ''),
                stor.fn_import_date(j ->> 'shipdate'), nullif(btrim(j ->> 'shipnumber'), ''),
                CASE WHEN v_vat >= 0 THEN v_vat ELSE v_element.vat END, v_storage, v_post, v_goods, v_package,
                v_contract, v_sender);
    END LOOP;

    -- One key per invoice (number, date, storage, sender, contract), the one of its rows staged earlier if any.
    UPDATE stor.import_invoice c
    SET invoiceid = coalesce(
            (SELECT o.invoiceid FROM stor.import_invoice o
             JOIN stor.import_elements oe ON oe.importelementsid = o.importelementsid
             WHERE oe.users = p_userid AND o.invoiceid IS NOT NULL
               AND o.invoicenumber IS NOT DISTINCT FROM g.invoicenumber AND o.invoicedate IS NOT DISTINCT FROM g.invoicedate
               AND o.storage IS NOT DISTINCT FROM g.storage AND o.sender IS NOT DISTINCT FROM g.sender
               AND o.suppliercontract IS NOT DISTINCT FROM g.suppliercontract
             LIMIT 1),
            g.id)
    FROM (SELECT DISTINCT ON (n.invoicenumber, n.invoicedate, n.storage, n.sender, n.suppliercontract)
                 n.invoicenumber, n.invoicedate, n.storage, n.sender, n.suppliercontract, gen_random_uuid() AS id
          FROM stor.import_invoice n
          JOIN stor.import_elements ne ON ne.importelementsid = n.importelementsid
          WHERE ne.users = p_userid AND n.invoiceid IS NULL) g,
         stor.import_elements e
    WHERE e.importelementsid = c.importelementsid AND e.users = p_userid AND c.invoiceid IS NULL
      AND c.invoicenumber IS NOT DISTINCT FROM g.invoicenumber AND c.invoicedate IS NOT DISTINCT FROM g.invoicedate
      AND c.storage IS NOT DISTINCT FROM g.storage AND c.sender IS NOT DISTINCT FROM g.sender
      AND c.suppliercontract IS NOT DISTINCT FROM g.suppliercontract;

    UPDATE stor.import_elements e
    SET error = concat_ws('; ', e.error, 'такая накладная уже есть')
    FROM stor.import_invoice c
    WHERE c.importelementsid = e.importelementsid AND e.users = p_userid AND e.loaddate = v_now
      AND EXISTS (SELECT 1 FROM stor.storage_invoice s
                  WHERE btrim(s.number) = c.invoicenumber AND s.date::date = c.invoicedate::date
                    AND s.storage = c.storage);
END $$;

-- Applies the user's staged receipts: each invoice whose rows all have no Error (and that does not exist yet) becomes
-- an unposted STOR.STORAGE_INVOICE_ADD (marked Loaded) with one STOR.INVOICE_ITEM per row, its totals in the goods'
-- write-off package counted as the invoice form counts them; its staged rows are then removed. Rows that cannot be
-- applied stay, with their Error.
CREATE OR REPLACE PROCEDURE stor.sp_ImportInvoice(p_userid uuid)
LANGUAGE plpgsql AS $$
DECLARE
    g     record;
    v_ids uuid[];
BEGIN
    FOR g IN SELECT c.invoiceid AS id
             FROM stor.import_invoice c
             JOIN stor.import_elements e ON e.importelementsid = c.importelementsid
             WHERE e.users = p_userid AND c.invoiceid IS NOT NULL
             GROUP BY c.invoiceid
             HAVING bool_and(e.error IS NULL) LOOP
        v_ids := ARRAY(SELECT c.importelementsid FROM stor.import_invoice c
                       JOIN stor.import_elements e ON e.importelementsid = c.importelementsid
                       WHERE e.users = p_userid AND c.invoiceid = g.id);
        IF EXISTS (SELECT 1 FROM stor.storage_invoice s JOIN stor.import_invoice c ON c.importelementsid = v_ids[1]
                   WHERE s.invoiceid = g.id
                      OR (btrim(s.number) = c.invoicenumber AND s.date::date = c.invoicedate::date
                          AND s.storage = c.storage)) THEN
            UPDATE stor.import_elements SET error = 'такая накладная уже есть' WHERE importelementsid = ANY (v_ids);
            CONTINUE;
        END IF;

        INSERT INTO stor.storage_invoice (invoiceid, objecttype, number, date, createdate, totalamount, totalsum, loaded,
                                          shipmentdate, shipmentdocumentnumber, mark, state, storage, creator,
                                          responsibleperson, paymenttype, suppliercontract)
        SELECT g.id, 'STOR.STORAGE_INVOICE_ADD', d.number, d.date, localtimestamp, d.amount, d.sum, true,
               d.shipmentdate, d.shipmentdocumentnumber, d.mark, 0, d.storage, p_userid, d.post,
               (SELECT a.paymenttype FROM stor.supplier_contract s
                JOIN stor.supplier_contract_abr a ON a.abr = s.suppliercontractabr
                WHERE s.suppliercontractid = d.suppliercontract),
               d.suppliercontract
        FROM (SELECT min(c.invoicenumber) AS number, min(c.invoicedate) AS date, sum(c.amount) AS amount,
                     sum(c.sum) AS sum, max(c.shipmentdate) AS shipmentdate,
                     max(c.shipmentdocumentnumber) AS shipmentdocumentnumber, bool_or(c.sgtin IS NOT NULL) AS mark,
                     (array_agg(c.storage))[1] AS storage, (array_agg(c.post))[1] AS post,
                     (array_agg(c.suppliercontract))[1] AS suppliercontract
              FROM stor.import_invoice c
              WHERE c.importelementsid = ANY (v_ids)) d;
        INSERT INTO stor.storage_invoice_add (invoiceid, sender)
        SELECT g.id, (array_agg(c.sender))[1] FROM stor.import_invoice c WHERE c.importelementsid = ANY (v_ids);

        -- Each item takes the key of its staged row (removed below). Totals in the goods' write-off package, as
        -- INVOICE_ITEM.RecalculateItem counts them.
        INSERT INTO stor.element (elementid, objecttype, amount, price, series, lotnumber, expirationdate,
                                  gtinserialnumber, ordinalnumber, totalapplicationcount, comment, conversionid, vat,
                                  billofgoods, packagetype, totalpackagetype)
        SELECT c.importelementsid, 'STOR.INVOICE_ITEM', c.amount, c.price, c.series, c.lotnumber, c.expirationdate,
               coalesce(c.sgtin, ''),
               row_number() OVER (ORDER BY e.loaddate, e.filename, b.name, c.series, c.importelementsid),
               CASE WHEN w.packagetype IS NOT NULL
                    THEN stor.fn_bg_amount(c.billofgoods, c.amount, c.packagetype, w.packagetype) END,
               c.comment, '', c.vat, c.billofgoods, c.packagetype, w.packagetype
        FROM stor.import_invoice c
        JOIN stor.import_elements e ON e.importelementsid = c.importelementsid
        LEFT JOIN pharm.bill_of_goods b ON b.billofgoodsid = c.billofgoods
        LEFT JOIN LATERAL (SELECT f.packagetype FROM pharm.product_form f
                           WHERE f.billofgoods = c.billofgoods AND f.writeoff
                           ORDER BY f.ordinalnumber LIMIT 1) w ON true
        WHERE c.importelementsid = ANY (v_ids);

        INSERT INTO stor.invoice_item (elementid, markcheck, scanercheck, quantityinpackage, sum, sellingprice,
                                       storageinvoice, suppliercontract, contractelements, storageinvoiceadd,
                                       suppliercontractabr)
        SELECT c.importelementsid, false, false,
               CASE WHEN el.totalpackagetype IS NOT NULL AND u.packagetype IS NOT NULL
                    THEN stor.fn_package_coefficient(c.billofgoods, el.totalpackagetype, u.packagetype) ELSE 1 END,
               c.sum, 0, g.id, c.suppliercontract,
               (SELECT ce.contractelementsid FROM stor.contract_elements ce
                WHERE ce.suppliercontract = c.suppliercontract AND ce.billofgoods = c.billofgoods
                  AND (c.lotnumber IS NULL OR ce.lotnumber = c.lotnumber)
                ORDER BY ce.ordinalnumber LIMIT 1),
               g.id, s.suppliercontractabr
        FROM stor.import_invoice c
        JOIN stor.element el ON el.elementid = c.importelementsid
        LEFT JOIN stor.supplier_contract s ON s.suppliercontractid = c.suppliercontract
        LEFT JOIN LATERAL (SELECT f.packagetype FROM pharm.product_form f
                           WHERE f.billofgoods = c.billofgoods AND f.unitprice
                           ORDER BY f.ordinalnumber LIMIT 1) u ON true
        WHERE c.importelementsid = ANY (v_ids);

        PERFORM stor.fn_delete_import_rows(v_ids);
    END LOOP;
END $$;

-- Removes all the receipt rows the user has staged.
CREATE OR REPLACE PROCEDURE stor.sp_DeleteImportInvoice(p_userid uuid)
LANGUAGE plpgsql AS $$
BEGIN
    PERFORM stor.fn_delete_import_rows(ARRAY(SELECT importelementsid FROM stor.import_elements
                                       WHERE users = p_userid AND objecttype = 'STOR.IMPORT_INVOICE'));
END $$;
