-- STOR's seed: a responsible person and two storages linked to the user "admin" of the sibling schemas' seed,
-- so that every job has input. Idempotent (fixed ids, ON CONFLICT DO NOTHING).
INSERT INTO stor.post (postid, objecttype, lastname, firstname, fathername, fio, datebegin) VALUES
  ('c1000000-0000-4000-8000-000000000001', 'STOR.POST', 'Иванова', 'Мария', 'Петровна', 'Иванова М. П.', '2020-01-01')
ON CONFLICT DO NOTHING;

INSERT INTO stor.storage (storageid, objecttype, name, number, locked, mark, automaticwritingoff, responsibleperson) VALUES
  ('c2000000-0000-4000-8000-000000000001', 'STOR.STORAGE', 'Основной склад', '1', false, false, false, 'c1000000-0000-4000-8000-000000000001'),
  ('c2000000-0000-4000-8000-000000000002', 'STOR.STORAGE', 'Аптечный пункт', '2', false, false, false, 'c1000000-0000-4000-8000-000000000001')
ON CONFLICT DO NOTHING;

-- The storages' issue place: invoice and document numbers (GEN_NUMBERS) are kept per storage and issue place.
INSERT INTO stor.issue_place (issueplaceid, objecttype, name) VALUES
  ('c4000000-0000-4000-8000-000000000001', 'STOR.ISSUE_PLACE', 'Основное место выдачи')
ON CONFLICT DO NOTHING;
UPDATE stor.storage SET issueplace = 'c4000000-0000-4000-8000-000000000001'
WHERE storageid IN ('c2000000-0000-4000-8000-000000000001', 'c2000000-0000-4000-8000-000000000002') AND issueplace IS NULL;

INSERT INTO stor.user_storage_link (userstoragelinkid, objecttype, users, storage) VALUES
  ('c3000000-0000-4000-8000-000000000001', 'STOR.USER_STORAGE_LINK', 'a1000000-0000-4000-8000-000000000001', 'c2000000-0000-4000-8000-000000000001'),
  ('c3000000-0000-4000-8000-000000000002', 'STOR.USER_STORAGE_LINK', 'a1000000-0000-4000-8000-000000000001', 'c2000000-0000-4000-8000-000000000002')
ON CONFLICT DO NOTHING;

-- Marking (МДЛП): the accounting system the storages sign in with (the client id and secret that the marking service's
-- stand-in knows, stubs/Mdlp/seed.json) and the storages' marking ids (their places in the marking register), INN and
-- KPP. Set only where not set yet.
INSERT INTO stor.accounting_system (accountingsystemid, objecttype, name, clientid, secretcode) VALUES
  ('c5000000-0000-4000-8000-000000000001', 'STOR.ACCOUNTING_SYSTEM', 'Учетная система STOR', 'c5000000-0000-4000-8000-0000000000c1', 'stor-secret-1')
ON CONFLICT DO NOTHING;
UPDATE stor.storage SET accountingsystem = 'c5000000-0000-4000-8000-000000000001', inn = '7701000001', kpp = '770101001',
  markid = CASE storageid WHEN 'c2000000-0000-4000-8000-000000000001' THEN 'c6000000-0000-4000-8000-000000000001' ELSE 'c6000000-0000-4000-8000-000000000002' END
WHERE storageid IN ('c2000000-0000-4000-8000-000000000001', 'c2000000-0000-4000-8000-000000000002') AND markid IS NULL;
-- The disposal registrator (РВ) of the main storage: the stand-in stubs/Registrator, with the port, login, password
-- and device id of its registrator.settings.xml.
INSERT INTO stor.write_off_registrators_dictionary (writeoffregistratorsdictionaryid, objecttype, name, adress, port, login, password, deviceid) VALUES
  ('c7000000-0000-4000-8000-000000000001', 'STOR.WRITE_OFF_REGISTRATORS_DICTIONARY', 'Регистратор выбытия', 'localhost', 8092, 'rv', 'rv-password', 'RV-0001')
ON CONFLICT DO NOTHING;
UPDATE stor.storage SET writeoffregistratorsdictionary = 'c7000000-0000-4000-8000-000000000001'
WHERE storageid = 'c2000000-0000-4000-8000-000000000001' AND writeoffregistratorsdictionary IS NULL;

-- Marking (МДЛП): the schemes of the documents the storages send and get (the code is the document's action) and the
-- schemes of the transfers between the two storages: the main storage ships to the second one with a move order (415),
-- which the second one gets as its notification (601); and the queries of a shipping container's composition (210,
-- 220: the SSCC tab's "Получить информацию"). They take effect for a storage with marking (storage.mark). A receipt
-- takes 416 (its first marked line typed on "Предзаполнение" sets it) or 702; 416's parent is the sender's notification
-- (601) that the receipt's incoming marking button looks for. 10531 is the scheme of an invoice with "РВ" ticked. A
-- receipt made from a sender's notification takes 601 and is accepted with its parent, the acceptance (701).
INSERT INTO stor.mark_schemes (code, objecttype, name, schematype) VALUES
  (210, 'STOR.MARK_SCHEMES', 'Запрос информации о КИЗ', 0),
  (220, 'STOR.MARK_SCHEMES', 'Запрос иерархии вложенности', 0),
  (252, 'STOR.MARK_SCHEMES', 'Отказ получателя от приемки', 0),
  (391, 'STOR.MARK_SCHEMES', 'Возврат в оборот', 2),
  (415, 'STOR.MARK_SCHEMES', 'Перемещение на другой склад (прямой порядок)', 1),
  (416, 'STOR.MARK_SCHEMES', 'Приемка на склад (обратный порядок)', 0),
  (552, 'STOR.MARK_SCHEMES', 'Вывод из оборота', 1),
  (601, 'STOR.MARK_SCHEMES', 'Уведомление о перемещении (прямой порядок)', 0),
  (701, 'STOR.MARK_SCHEMES', 'Приемка (прямой порядок)', 0),
  (702, 'STOR.MARK_SCHEMES', 'Оприходование', 0),
  (10531, 'STOR.MARK_SCHEMES', 'Отчет РВ о выдаче для медицинского применения', 1)
ON CONFLICT DO NOTHING;
UPDATE stor.mark_schemes SET markschemes = 601 WHERE code = 416 AND markschemes IS NULL;
UPDATE stor.mark_schemes SET markschemes = 701 WHERE code = 601 AND markschemes IS NULL;
INSERT INTO stor.consumer (consumerid, objecttype, dependentstorage, writeofftype, storage, consumer, markschemes) VALUES
  ('c7000000-0000-4000-8000-000000000001', 'STOR.CONSUMER', false, 0, 'c2000000-0000-4000-8000-000000000001', 'c2000000-0000-4000-8000-000000000002', 415)
ON CONFLICT DO NOTHING;
INSERT INTO stor.supplier (supplierid, objecttype, mainsupplier, storage, supplier, markschemes) VALUES
  ('c8000000-0000-4000-8000-000000000001', 'STOR.SUPPLIER', true, 'c2000000-0000-4000-8000-000000000002', 'c2000000-0000-4000-8000-000000000001', 601)
ON CONFLICT DO NOTHING;
-- A supplier with its place in marking (the marking service's stand-in holds its packs and a container of packs, and
-- its notification of that container's move to the main storage: stubs/Mdlp/seed.json).
INSERT INTO stor.goods_supplier (goodssupplierid, objecttype, name, inn, kpp, actual, markid) VALUES
  ('c9000000-0000-4000-8000-000000000001', 'STOR.GOODS_SUPPLIER', 'ООО "Фармпоставка"', '7702000002', '770201001', true, 'c6000000-0000-4000-8000-0000000000a1')
ON CONFLICT DO NOTHING;
