-- Stand-in of the platform's sibling schemas (not STOR's code): a seed of their rows, so that STOR's jobs have input,
-- and the database function of their calculated attribute.
-- Idempotent (fixed ids, ON CONFLICT DO NOTHING). Needs the tables of stubs/Schemas/entities.xml, which the host
-- makes at its start (ObjectDescriptions.TablesSql). STOR's own rows (posts, storages, the user's storage links ...)
-- are not here.
--
-- Fixed ids:
--   user "admin"            a1000000-0000-4000-8000-000000000001  (VCLib.BASE_USERS; identity a2000000-...-000000000001)
--   package type "уп."      b1000000-0000-4000-8000-000000000001
--   package type "шт."      b1000000-0000-4000-8000-000000000002
--   country "Россия" (RU)   b2000000-0000-4000-8000-000000000001
--   goods 1 Парацетамол     b6000000-0000-4000-8000-000000000001  уп. of 20 шт.: price per уп., written off in шт.
--   goods 2 Амоксициллин    b6000000-0000-4000-8000-000000000002  уп. only: price per and written off in уп.
--   goods 3 Шприц 5 мл      b6000000-0000-4000-8000-000000000003  шт. only; a medical device, no MNN
--   series "BLOCK-001"      b8000000-0000-4000-8000-000000000001  of goods 1, active and expired: blocked
BEGIN;

-- PHARM.BILL_OF_GOODS.CDisplayName: the name, the medication form and the dose, the empty ones left out.
CREATE OR REPLACE FUNCTION pharm.bill_of_goods_cdisplayname(p_billofgoodsid uuid)
RETURNS text LANGUAGE sql STABLE AS $$
    SELECT concat_ws(', ', nullif(b.name, ''), nullif(m.name, ''), nullif(b.doseview, ''))
    FROM pharm.bill_of_goods b LEFT JOIN pharm.medication_forms m ON m.medicationformsid = b.medicationforms
    WHERE b.billofgoodsid = p_billofgoodsid;
$$;

INSERT INTO vclib.identity (identityid, objecttype, identityname) VALUES
  ('a2000000-0000-4000-8000-000000000001', 'VCLib.IDENTITY', 'admin')
ON CONFLICT DO NOTHING;

INSERT INTO vclib.base_users (userid, objecttype, username, identity) VALUES
  ('a1000000-0000-4000-8000-000000000001', 'VCLib.BASE_USERS', 'admin', 'a2000000-0000-4000-8000-000000000001')
ON CONFLICT DO NOTHING;

INSERT INTO pharm.package_type (packagetypeid, objecttype, name, code) VALUES
  ('b1000000-0000-4000-8000-000000000001', 'PHARM.PACKAGE_TYPE', 'уп.', '778'),
  ('b1000000-0000-4000-8000-000000000002', 'PHARM.PACKAGE_TYPE', 'шт.', '796')
ON CONFLICT DO NOTHING;

INSERT INTO pharm.country (countryid, objecttype, name, alpha2) VALUES
  ('b2000000-0000-4000-8000-000000000001', 'PHARM.COUNTRY', 'Россия', 'RU')
ON CONFLICT DO NOTHING;

INSERT INTO pharm.medication_forms (medicationformsid, objecttype, name) VALUES
  ('b3000000-0000-4000-8000-000000000001', 'PHARM.MEDICATION_FORMS', 'таблетки'),
  ('b3000000-0000-4000-8000-000000000002', 'PHARM.MEDICATION_FORMS', 'капсулы')
ON CONFLICT DO NOTHING;

INSERT INTO pharm.c_mnn (cmnnid, objecttype, name, active) VALUES
  ('b4000000-0000-4000-8000-000000000001', 'PHARM.C_MNN', 'Парацетамол', true),
  ('b4000000-0000-4000-8000-000000000002', 'PHARM.C_MNN', 'Амоксициллин', true)
ON CONFLICT DO NOTHING;

-- ProductType: 0 лекарственный препарат, 1 изделие медицинского назначения, 2 каркас.
INSERT INTO pharm.c_trn (ctrnid, objecttype, name, cmnn, producttype) VALUES
  ('b5000000-0000-4000-8000-000000000001', 'PHARM.C_TRN', 'Парацетамол', 'b4000000-0000-4000-8000-000000000001', 0),
  ('b5000000-0000-4000-8000-000000000002', 'PHARM.C_TRN', 'Амоксициллин', 'b4000000-0000-4000-8000-000000000002', 0),
  ('b5000000-0000-4000-8000-000000000003', 'PHARM.C_TRN', 'Шприц одноразовый', NULL, 1)
ON CONFLICT DO NOTHING;

INSERT INTO pharm.bill_of_goods (billofgoodsid, objecttype, name, sellingname, doseview, ean, gtin, rate, packquantity, ctrn, medicationforms) VALUES
  ('b6000000-0000-4000-8000-000000000001', 'PHARM.BILL_OF_GOODS', 'Парацетамол', 'Парацетамол таблетки 500 мг №20', '500 мг',
   '4607001234562', '04607001234562', 20, 20, 'b5000000-0000-4000-8000-000000000001', 'b3000000-0000-4000-8000-000000000001'),
  ('b6000000-0000-4000-8000-000000000002', 'PHARM.BILL_OF_GOODS', 'Амоксициллин', 'Амоксициллин капсулы 250 мг №16', '250 мг',
   '4607007654326', '04607007654326', 1, 16, 'b5000000-0000-4000-8000-000000000002', 'b3000000-0000-4000-8000-000000000002'),
  ('b6000000-0000-4000-8000-000000000003', 'PHARM.BILL_OF_GOODS', 'Шприц одноразовый', 'Шприц одноразовый 5 мл', '5 мл',
   NULL, NULL, 1, 1, 'b5000000-0000-4000-8000-000000000003', NULL)
ON CONFLICT DO NOTHING;

-- Package levels: OrdinalNumber 1 is the smallest; Amount is how many of the level below make one of this level.
INSERT INTO pharm.product_form (productformid, objecttype, billofgoods, packagetype, ordinalnumber, amount, unitprice, writeoff) VALUES
  ('b7000000-0000-4000-8000-000000000011', 'PHARM.PRODUCT_FORM', 'b6000000-0000-4000-8000-000000000001', 'b1000000-0000-4000-8000-000000000002', 1, 1, false, true),
  ('b7000000-0000-4000-8000-000000000012', 'PHARM.PRODUCT_FORM', 'b6000000-0000-4000-8000-000000000001', 'b1000000-0000-4000-8000-000000000001', 2, 20, true, false),
  ('b7000000-0000-4000-8000-000000000021', 'PHARM.PRODUCT_FORM', 'b6000000-0000-4000-8000-000000000002', 'b1000000-0000-4000-8000-000000000001', 1, 1, true, true),
  ('b7000000-0000-4000-8000-000000000031', 'PHARM.PRODUCT_FORM', 'b6000000-0000-4000-8000-000000000003', 'b1000000-0000-4000-8000-000000000002', 1, 1, true, true)
ON CONFLICT DO NOTHING;

-- An active series is blocked from its expiration date on (invoices of goods 1 with this serial number are refused).
INSERT INTO pharm.series (seriesid, objecttype, billofgoods, serialnumber, expirationdate, active) VALUES
  ('b8000000-0000-4000-8000-000000000001', 'PHARM.SERIES', 'b6000000-0000-4000-8000-000000000001', 'BLOCK-001', '2020-01-01', true)
ON CONFLICT DO NOTHING;

COMMIT;
