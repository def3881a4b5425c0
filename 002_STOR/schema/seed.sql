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

-- The disposal registrator (РВ) of the main storage: the stand-in stubs/Registrator, with the port, login, password
-- and device id of its registrator.settings.xml.
INSERT INTO stor.write_off_registrators_dictionary (writeoffregistratorsdictionaryid, objecttype, name, adress, port, login, password, deviceid) VALUES
  ('c5000000-0000-4000-8000-000000000001', 'STOR.WRITE_OFF_REGISTRATORS_DICTIONARY', 'Регистратор выбытия', 'localhost', 8092, 'rv', 'rv-password', 'RV-0001')
ON CONFLICT DO NOTHING;
UPDATE stor.storage SET writeoffregistratorsdictionary = 'c5000000-0000-4000-8000-000000000001'
WHERE storageid = 'c2000000-0000-4000-8000-000000000001' AND writeoffregistratorsdictionary IS NULL;
