-- The first schema of a family tree file. Migrations.Apply runs it in one transaction and then
-- stamps user_version 1.
--
-- Ids are 16-byte BLOBs (Ids.ToBytes); times are Unix milliseconds. Every record table that can
-- be deleted carries created_at, updated_at and deleted_at: ChangeBuilder stamps the first two
-- and deletes by setting the third. Foreign keys are checked at commit, so one edit may write its
-- rows in any order; ChangeWriter.Forget reads them to find what refers to a removed record.

PRAGMA application_id = 1095062612;

-- ---- the file ---------------------------------------------------------------

CREATE TABLE db_info (
  key TEXT PRIMARY KEY NOT NULL,
  value TEXT
);

CREATE TABLE member (
  id BLOB PRIMARY KEY NOT NULL,
  display_name TEXT
);

CREATE TABLE device (
  id BLOB PRIMARY KEY NOT NULL,
  member_id BLOB,
  name TEXT,
  platform TEXT,
  created_at INTEGER NOT NULL,
  last_seen_at INTEGER NOT NULL
);

-- ---- the change log ---------------------------------------------------------

CREATE TABLE change_txn (
  id BLOB PRIMARY KEY NOT NULL,
  hlc INTEGER NOT NULL,
  author_id BLOB NOT NULL,
  device_id BLOB NOT NULL,
  kind TEXT NOT NULL,
  reverts_txn_id BLOB REFERENCES change_txn (id) DEFERRABLE INITIALLY DEFERRED,
  description TEXT NOT NULL,
  description_phrase TEXT,
  created_at INTEGER NOT NULL
);
CREATE INDEX change_txn_hlc ON change_txn (hlc);
CREATE INDEX change_txn_reverts ON change_txn (reverts_txn_id);

-- seq orders the entries; AUTOINCREMENT never hands out a number again, also after a forget.
CREATE TABLE change_entry (
  seq INTEGER PRIMARY KEY AUTOINCREMENT,
  txn_id BLOB NOT NULL REFERENCES change_txn (id) DEFERRABLE INITIALLY DEFERRED,
  hlc INTEGER NOT NULL,
  entity_type TEXT NOT NULL,
  entity_id NOT NULL,
  op TEXT NOT NULL,
  field TEXT,
  old_value,
  new_value
);
CREATE INDEX change_entry_txn ON change_entry (txn_id);
CREATE INDEX change_entry_entity ON change_entry (entity_type, entity_id);

CREATE TABLE change_subject (
  txn_id BLOB NOT NULL REFERENCES change_txn (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id NOT NULL,
  PRIMARY KEY (txn_id, entity_type, entity_id)
);
CREATE INDEX change_subject_entity ON change_subject (entity_type, entity_id);

-- ---- the registry of records (kept by the triggers below) -------------------

CREATE TABLE entity (
  id BLOB PRIMARY KEY NOT NULL,
  entity_type TEXT NOT NULL
);

-- ---- people and families ----------------------------------------------------

CREATE TABLE submitter (
  id BLOB PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  address TEXT,
  phone TEXT,
  email TEXT,
  language TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE person (
  id BLOB PRIMARY KEY NOT NULL,
  kind TEXT NOT NULL DEFAULT 'person',
  sex TEXT NOT NULL DEFAULT 'U',
  living INTEGER,
  privacy TEXT NOT NULL DEFAULT 'default',
  locked INTEGER NOT NULL DEFAULT 0,
  persona_citation_id BLOB REFERENCES citation (id) DEFERRABLE INITIALLY DEFERRED,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE person_name (
  id BLOB PRIMARY KEY NOT NULL,
  person_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  name_type TEXT NOT NULL DEFAULT 'BIRTH',
  name_type_phrase TEXT,
  name_form TEXT NOT NULL DEFAULT 'normalized',
  sort_order INTEGER NOT NULL DEFAULT 0,
  name_prefix TEXT,
  given TEXT,
  nickname TEXT,
  surname_prefix TEXT,
  surname TEXT,
  name_suffix TEXT,
  name_text TEXT,
  language TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  privacy TEXT NOT NULL DEFAULT 'default',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX person_name_person ON person_name (person_id);

CREATE TABLE person_not_same (
  id BLOB PRIMARY KEY NOT NULL,
  person_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  other_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX person_not_same_person ON person_not_same (person_id);
CREATE INDEX person_not_same_other ON person_not_same (other_id);

CREATE TABLE persona_link (
  id BLOB PRIMARY KEY NOT NULL,
  person_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  persona_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX persona_link_person ON persona_link (person_id);
CREATE INDEX persona_link_persona ON persona_link (persona_id);

CREATE TABLE couple (
  id BLOB PRIMARY KEY NOT NULL,
  partner1_id BLOB REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  partner2_id BLOB REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  partner1_order INTEGER NOT NULL DEFAULT 0,
  partner2_order INTEGER NOT NULL DEFAULT 0,
  couple_type TEXT NOT NULL DEFAULT 'unknown',
  status TEXT,
  privacy TEXT NOT NULL DEFAULT 'default',
  locked INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX couple_partner1 ON couple (partner1_id);
CREATE INDEX couple_partner2 ON couple (partner2_id);

CREATE TABLE parent_child (
  id BLOB PRIMARY KEY NOT NULL,
  parent_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  child_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  pedigree TEXT NOT NULL DEFAULT 'BIRTH',
  pedigree_phrase TEXT,
  status TEXT,
  child_order INTEGER,
  privacy TEXT NOT NULL DEFAULT 'default',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX parent_child_parent ON parent_child (parent_id);
CREATE INDEX parent_child_child ON parent_child (child_id);

CREATE TABLE sibling_group (
  id BLOB PRIMARY KEY NOT NULL,
  sibling_kind TEXT NOT NULL DEFAULT 'full',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE sibling_group_member (
  id BLOB PRIMARY KEY NOT NULL,
  group_id BLOB NOT NULL REFERENCES sibling_group (id) DEFERRABLE INITIALLY DEFERRED,
  person_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX sibling_group_member_group ON sibling_group_member (group_id);
CREATE INDEX sibling_group_member_person ON sibling_group_member (person_id);

CREATE TABLE association (
  id BLOB PRIMARY KEY NOT NULL,
  person_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  associate_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  role TEXT NOT NULL DEFAULT 'OTHER',
  role_phrase TEXT,
  privacy TEXT NOT NULL DEFAULT 'default',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX association_person ON association (person_id);
CREATE INDEX association_associate ON association (associate_id);

-- ---- places -----------------------------------------------------------------

CREATE TABLE place (
  id BLOB PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  parent_id BLOB REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  place_type TEXT,
  country_code TEXT,
  latitude REAL,
  longitude REAL,
  pack_ref TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX place_parent_id ON place (parent_id);

CREATE TABLE place_name (
  id BLOB PRIMARY KEY NOT NULL,
  place_id BLOB NOT NULL REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  name_kind TEXT NOT NULL DEFAULT 'variant',
  name TEXT NOT NULL,
  language TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX place_name_place ON place_name (place_id);

CREATE TABLE place_parent (
  id BLOB PRIMARY KEY NOT NULL,
  place_id BLOB NOT NULL REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  parent_id BLOB NOT NULL REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX place_parent_place ON place_parent (place_id);
CREATE INDEX place_parent_parent ON place_parent (parent_id);

-- ---- events -----------------------------------------------------------------

-- kind is 'event' or 'attribute'; participation_mode is 'individual' (one person only),
-- 'couple', 'group' (several principals) or 'principal' (one principal and others).
CREATE TABLE event_type (
  code TEXT PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  kind TEXT NOT NULL DEFAULT 'event',
  category TEXT NOT NULL DEFAULT 'other',
  participation_mode TEXT NOT NULL DEFAULT 'principal',
  is_builtin INTEGER NOT NULL DEFAULT 0,
  sort_order INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE role_type (
  code TEXT PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  is_builtin INTEGER NOT NULL DEFAULT 0,
  sort_order INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE event (
  id BLOB PRIMARY KEY NOT NULL,
  event_type TEXT NOT NULL REFERENCES event_type (code) DEFERRABLE INITIALLY DEFERRED,
  occurred INTEGER NOT NULL DEFAULT 1,
  value TEXT,
  descriptor TEXT,
  description TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  place_id BLOB REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  place_recorded TEXT,
  place_detail TEXT,
  address TEXT,
  cause TEXT,
  agency TEXT,
  religion TEXT,
  confidence TEXT,
  privacy TEXT NOT NULL DEFAULT 'default',
  locked INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX event_place ON event (place_id);
CREATE INDEX event_event_type ON event (event_type);

-- The principal row holds the person or the couple the event belongs to, with sort_order 0.
CREATE TABLE event_participant (
  id BLOB PRIMARY KEY NOT NULL,
  event_id BLOB NOT NULL REFERENCES event (id) DEFERRABLE INITIALLY DEFERRED,
  person_id BLOB REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  couple_id BLOB REFERENCES couple (id) DEFERRABLE INITIALLY DEFERRED,
  role TEXT NOT NULL DEFAULT '_PRIN',
  role_phrase TEXT,
  age TEXT,
  is_preferred INTEGER NOT NULL DEFAULT 0,
  household_position TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX event_participant_event ON event_participant (event_id);
CREATE INDEX event_participant_person ON event_participant (person_id);
CREATE INDEX event_participant_couple ON event_participant (couple_id);

CREATE TABLE historical_event (
  id BLOB PRIMARY KEY NOT NULL,
  title TEXT NOT NULL,
  description TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  place_id BLOB REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  place_recorded TEXT,
  region TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX historical_event_place ON historical_event (place_id);

-- ---- sources ----------------------------------------------------------------

CREATE TABLE repository (
  id BLOB PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  repository_type TEXT,
  address TEXT,
  phone TEXT,
  email TEXT,
  description TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE source (
  id BLOB PRIMARY KEY NOT NULL,
  title TEXT NOT NULL,
  abbreviation TEXT,
  author TEXT,
  publisher TEXT,
  publication TEXT,
  source_type TEXT,
  classification TEXT,
  agency TEXT,
  privacy TEXT NOT NULL DEFAULT 'default',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE source_repository (
  id BLOB PRIMARY KEY NOT NULL,
  source_id BLOB NOT NULL REFERENCES source (id) DEFERRABLE INITIALLY DEFERRED,
  repository_id BLOB NOT NULL REFERENCES repository (id) DEFERRABLE INITIALLY DEFERRED,
  call_number TEXT,
  medium TEXT,
  medium_phrase TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX source_repository_source ON source_repository (source_id);
CREATE INDEX source_repository_repository ON source_repository (repository_id);

-- event_types is the list of event tags the source covers, as SourceEventTypes.Format writes it.
CREATE TABLE source_event (
  id BLOB PRIMARY KEY NOT NULL,
  source_id BLOB NOT NULL REFERENCES source (id) DEFERRABLE INITIALLY DEFERRED,
  event_types TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  place_id BLOB REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  place_recorded TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX source_event_source ON source_event (source_id);
CREATE INDEX source_event_place ON source_event (place_id);

CREATE TABLE citation (
  id BLOB PRIMARY KEY NOT NULL,
  source_id BLOB NOT NULL REFERENCES source (id) DEFERRABLE INITIALLY DEFERRED,
  page TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  transcription TEXT,
  accessed_date TEXT,
  informant_person_id BLOB REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  informant_name TEXT,
  informant_relation TEXT,
  is_contemporary INTEGER,
  privacy TEXT NOT NULL DEFAULT 'default',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX citation_source ON citation (source_id);

-- entity_type names the table of the record cited, entity_id its id.
CREATE TABLE citation_ref (
  id BLOB PRIMARY KEY NOT NULL,
  citation_id BLOB NOT NULL REFERENCES citation (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  field TEXT,
  quality INTEGER,
  information_type TEXT,
  evidence_type TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX citation_ref_citation ON citation_ref (citation_id);
CREATE INDEX citation_ref_entity ON citation_ref (entity_type, entity_id);

-- ---- notes, media, collections, tags ----------------------------------------

CREATE TABLE note (
  id BLOB PRIMARY KEY NOT NULL,
  note_type TEXT NOT NULL DEFAULT 'general',
  format TEXT NOT NULL DEFAULT 'plain',
  text TEXT NOT NULL,
  language TEXT,
  privacy TEXT NOT NULL DEFAULT 'default',
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE note_ref (
  id BLOB PRIMARY KEY NOT NULL,
  note_id BLOB NOT NULL REFERENCES note (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX note_ref_note ON note_ref (note_id);
CREATE INDEX note_ref_entity ON note_ref (entity_type, entity_id);

CREATE TABLE media (
  id BLOB PRIMARY KEY NOT NULL,
  media_type TEXT NOT NULL,
  title TEXT,
  description TEXT,
  date_value TEXT,
  date_phrase TEXT,
  date_kind TEXT,
  date_precision TEXT,
  date_sort INTEGER,
  date_min INTEGER,
  date_max INTEGER,
  place_id BLOB REFERENCES place (id) DEFERRABLE INITIALLY DEFERRED,
  place_recorded TEXT,
  privacy TEXT NOT NULL DEFAULT 'default',
  locked INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX media_place ON media (place_id);

-- content_hash is the lower-case hex SHA-256 of the stored copy.
CREATE TABLE media_file (
  id BLOB PRIMARY KEY NOT NULL,
  media_id BLOB NOT NULL REFERENCES media (id) DEFERRABLE INITIALLY DEFERRED,
  content_hash TEXT NOT NULL,
  original_filename TEXT NOT NULL,
  mime_type TEXT,
  title TEXT,
  width_px INTEGER,
  height_px INTEGER,
  size_bytes INTEGER,
  orientation INTEGER NOT NULL DEFAULT 0,
  rotation_fine REAL NOT NULL DEFAULT 0,
  crop_x REAL,
  crop_y REAL,
  crop_width REAL,
  crop_height REAL,
  tone TEXT NOT NULL DEFAULT 'none',
  brightness REAL NOT NULL DEFAULT 0,
  contrast REAL NOT NULL DEFAULT 0,
  exif_data TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX media_file_media ON media_file (media_id);
CREATE INDEX media_file_hash ON media_file (content_hash);

CREATE TABLE media_ref (
  id BLOB PRIMARY KEY NOT NULL,
  media_id BLOB NOT NULL REFERENCES media (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  caption TEXT,
  crop_x REAL,
  crop_y REAL,
  crop_width REAL,
  crop_height REAL,
  is_primary INTEGER NOT NULL DEFAULT 0,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX media_ref_media ON media_ref (media_id);
CREATE INDEX media_ref_entity ON media_ref (entity_type, entity_id);

CREATE TABLE collection (
  id BLOB PRIMARY KEY NOT NULL,
  collection_type TEXT NOT NULL,
  name TEXT NOT NULL,
  description TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE collection_item (
  id BLOB PRIMARY KEY NOT NULL,
  collection_id BLOB NOT NULL REFERENCES collection (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX collection_item_collection ON collection_item (collection_id);
CREATE INDEX collection_item_entity ON collection_item (entity_type, entity_id);

CREATE TABLE tag (
  id BLOB PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  color TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE tag_ref (
  id BLOB PRIMARY KEY NOT NULL,
  tag_id BLOB NOT NULL REFERENCES tag (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX tag_ref_tag ON tag_ref (tag_id);
CREATE INDEX tag_ref_entity ON tag_ref (entity_type, entity_id);

-- ---- research ---------------------------------------------------------------

CREATE TABLE research_task (
  id BLOB PRIMARY KEY NOT NULL,
  title TEXT NOT NULL,
  description TEXT,
  status TEXT NOT NULL DEFAULT 'todo',
  priority TEXT NOT NULL DEFAULT 'medium',
  resolution TEXT,
  resolution_citation_id BLOB REFERENCES citation (id) DEFERRABLE INITIALLY DEFERRED,
  completed_at INTEGER,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

CREATE TABLE research_task_ref (
  id BLOB PRIMARY KEY NOT NULL,
  task_id BLOB NOT NULL REFERENCES research_task (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX research_task_ref_task ON research_task_ref (task_id);
CREATE INDEX research_task_ref_entity ON research_task_ref (entity_type, entity_id);

CREATE TABLE research_goal_task (
  id BLOB PRIMARY KEY NOT NULL,
  person_id BLOB NOT NULL REFERENCES person (id) DEFERRABLE INITIALLY DEFERRED,
  goal_key TEXT NOT NULL,
  task_id BLOB NOT NULL REFERENCES research_task (id) DEFERRABLE INITIALLY DEFERRED,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX research_goal_task_task ON research_goal_task (task_id);
CREATE INDEX research_goal_task_person ON research_goal_task (person_id);

CREATE TABLE online_search (
  id BLOB PRIMARY KEY NOT NULL,
  name TEXT NOT NULL,
  template TEXT NOT NULL,
  year_margin INTEGER NOT NULL,
  encoding TEXT NOT NULL,
  hidden INTEGER NOT NULL DEFAULT 0,
  shipped_id TEXT,
  shipped_template TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);

-- ---- what else a record carries ---------------------------------------------

CREATE TABLE identifier (
  id BLOB PRIMARY KEY NOT NULL,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  kind TEXT NOT NULL,
  value TEXT NOT NULL,
  id_type TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX identifier_entity ON identifier (entity_type, entity_id);

CREATE TABLE web_link (
  id BLOB PRIMARY KEY NOT NULL,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  url TEXT NOT NULL,
  link_type TEXT NOT NULL,
  label TEXT,
  sort_order INTEGER NOT NULL DEFAULT 0,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX web_link_entity ON web_link (entity_type, entity_id);

-- GEDCOM lines an import kept but could not place, written back on export.
CREATE TABLE gedcom_extra (
  id BLOB PRIMARY KEY NOT NULL,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  gedcom TEXT NOT NULL,
  source_system TEXT,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX gedcom_extra_entity ON gedcom_extra (entity_type, entity_id);

CREATE TABLE favorite (
  id BLOB PRIMARY KEY NOT NULL,
  member_id BLOB REFERENCES member (id) DEFERRABLE INITIALLY DEFERRED,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  created_at INTEGER,
  updated_at INTEGER,
  deleted_at INTEGER
);
CREATE INDEX favorite_entity ON favorite (entity_type, entity_id);

CREATE TABLE suggestion (
  id BLOB PRIMARY KEY NOT NULL
);

CREATE TABLE suggestion_entry (
  id BLOB PRIMARY KEY NOT NULL
);

CREATE TABLE suggestion_subject (
  id BLOB PRIMARY KEY NOT NULL
);

-- ---- person search ----------------------------------------------------------

-- PersonSearchIndex writes search_doc; search_index is its FTS5 index, kept in step by triggers.
-- The words are already folded to lower case, so the tokenizer only splits them.
CREATE TABLE search_doc (
  id INTEGER PRIMARY KEY,
  entity_type TEXT NOT NULL,
  entity_id BLOB NOT NULL,
  names TEXT NOT NULL,
  variants TEXT NOT NULL,
  years TEXT NOT NULL,
  places TEXT NOT NULL,
  sort_surname TEXT,
  sort_prefix TEXT,
  sort_given TEXT,
  birth_sort INTEGER
);
CREATE INDEX search_doc_entity ON search_doc (entity_type, entity_id);

CREATE VIRTUAL TABLE search_index USING fts5 (
  names, variants, years, places,
  content = 'search_doc', content_rowid = 'id',
  tokenize = "unicode61 remove_diacritics 0 categories 'L* N* Co M*'"
);

CREATE TRIGGER search_doc_insert AFTER INSERT ON search_doc BEGIN
  INSERT INTO search_index (rowid, names, variants, years, places)
  VALUES (new.id, new.names, new.variants, new.years, new.places);
END;
CREATE TRIGGER search_doc_delete AFTER DELETE ON search_doc BEGIN
  INSERT INTO search_index (search_index, rowid, names, variants, years, places)
  VALUES ('delete', old.id, old.names, old.variants, old.years, old.places);
END;
CREATE TRIGGER search_doc_update AFTER UPDATE ON search_doc BEGIN
  INSERT INTO search_index (search_index, rowid, names, variants, years, places)
  VALUES ('delete', old.id, old.names, old.variants, old.years, old.places);
  INSERT INTO search_index (rowid, names, variants, years, places)
  VALUES (new.id, new.names, new.variants, new.years, new.places);
END;

-- The version of the search documents; no row means the index must be rebuilt.
CREATE TABLE search_state (
  id INTEGER PRIMARY KEY,
  version INTEGER NOT NULL
);

-- ---- the registry of records ------------------------------------------------

-- Every row of these tables (DatabaseChecker.RegisteredTables) has one entity row naming its table.
CREATE TRIGGER association_registered AFTER INSERT ON association BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'association'); END;
CREATE TRIGGER association_unregistered AFTER DELETE ON association BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER citation_registered AFTER INSERT ON citation BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'citation'); END;
CREATE TRIGGER citation_unregistered AFTER DELETE ON citation BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER citation_ref_registered AFTER INSERT ON citation_ref BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'citation_ref'); END;
CREATE TRIGGER citation_ref_unregistered AFTER DELETE ON citation_ref BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER couple_registered AFTER INSERT ON couple BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'couple'); END;
CREATE TRIGGER couple_unregistered AFTER DELETE ON couple BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER event_registered AFTER INSERT ON event BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'event'); END;
CREATE TRIGGER event_unregistered AFTER DELETE ON event BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER event_participant_registered AFTER INSERT ON event_participant BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'event_participant'); END;
CREATE TRIGGER event_participant_unregistered AFTER DELETE ON event_participant BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER media_registered AFTER INSERT ON media BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'media'); END;
CREATE TRIGGER media_unregistered AFTER DELETE ON media BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER note_registered AFTER INSERT ON note BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'note'); END;
CREATE TRIGGER note_unregistered AFTER DELETE ON note BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER parent_child_registered AFTER INSERT ON parent_child BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'parent_child'); END;
CREATE TRIGGER parent_child_unregistered AFTER DELETE ON parent_child BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER person_registered AFTER INSERT ON person BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'person'); END;
CREATE TRIGGER person_unregistered AFTER DELETE ON person BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER person_name_registered AFTER INSERT ON person_name BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'person_name'); END;
CREATE TRIGGER person_name_unregistered AFTER DELETE ON person_name BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER persona_link_registered AFTER INSERT ON persona_link BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'persona_link'); END;
CREATE TRIGGER persona_link_unregistered AFTER DELETE ON persona_link BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER place_registered AFTER INSERT ON place BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'place'); END;
CREATE TRIGGER place_unregistered AFTER DELETE ON place BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER repository_registered AFTER INSERT ON repository BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'repository'); END;
CREATE TRIGGER repository_unregistered AFTER DELETE ON repository BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER research_task_registered AFTER INSERT ON research_task BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'research_task'); END;
CREATE TRIGGER research_task_unregistered AFTER DELETE ON research_task BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER sibling_group_registered AFTER INSERT ON sibling_group BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'sibling_group'); END;
CREATE TRIGGER sibling_group_unregistered AFTER DELETE ON sibling_group BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER source_registered AFTER INSERT ON source BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'source'); END;
CREATE TRIGGER source_unregistered AFTER DELETE ON source BEGIN DELETE FROM entity WHERE id = old.id; END;
CREATE TRIGGER submitter_registered AFTER INSERT ON submitter BEGIN INSERT INTO entity (id, entity_type) VALUES (new.id, 'submitter'); END;
CREATE TRIGGER submitter_unregistered AFTER DELETE ON submitter BEGIN DELETE FROM entity WHERE id = old.id; END;

-- ---- built-in types ---------------------------------------------------------

-- The GEDCOM tags the importer and the editors use; readers join events to their type.
INSERT INTO event_type (code, name, kind, category, participation_mode, is_builtin, sort_order) VALUES
  ('BIRT', 'Birth', 'event', 'vital', 'principal', 1, 10),
  ('ADOP', 'Adoption', 'event', 'vital', 'principal', 1, 20),
  ('CHR', 'Christening', 'event', 'religious', 'principal', 1, 30),
  ('BAPM', 'Baptism', 'event', 'religious', 'principal', 1, 40),
  ('CHRA', 'Adult christening', 'event', 'religious', 'principal', 1, 50),
  ('BLES', 'Blessing', 'event', 'religious', 'principal', 1, 60),
  ('CONF', 'Confirmation', 'event', 'religious', 'principal', 1, 70),
  ('BARM', 'Bar mitzvah', 'event', 'religious', 'principal', 1, 80),
  ('BASM', 'Bas mitzvah', 'event', 'religious', 'principal', 1, 90),
  ('FCOM', 'First communion', 'event', 'religious', 'principal', 1, 100),
  ('GRAD', 'Graduation', 'event', 'life', 'principal', 1, 110),
  ('ORDN', 'Ordination', 'event', 'religious', 'principal', 1, 120),
  ('RETI', 'Retirement', 'event', 'life', 'principal', 1, 130),
  ('_MILT', 'Military service', 'event', 'life', 'principal', 1, 140),
  ('IMMI', 'Immigration', 'event', 'life', 'principal', 1, 150),
  ('EMIG', 'Emigration', 'event', 'life', 'principal', 1, 160),
  ('NATU', 'Naturalization', 'event', 'life', 'principal', 1, 170),
  ('CENS', 'Census', 'event', 'life', 'group', 1, 180),
  ('DEAT', 'Death', 'event', 'vital', 'principal', 1, 190),
  ('BURI', 'Burial', 'event', 'vital', 'principal', 1, 200),
  ('CREM', 'Cremation', 'event', 'vital', 'principal', 1, 210),
  ('WILL', 'Will', 'event', 'life', 'principal', 1, 220),
  ('PROB', 'Probate', 'event', 'life', 'principal', 1, 230),
  ('EVEN', 'Event', 'event', 'other', 'principal', 1, 240),
  ('ENGA', 'Engagement', 'event', 'family', 'couple', 1, 250),
  ('MARB', 'Marriage banns', 'event', 'family', 'couple', 1, 260),
  ('MARC', 'Marriage contract', 'event', 'family', 'couple', 1, 270),
  ('MARL', 'Marriage license', 'event', 'family', 'couple', 1, 280),
  ('MARR', 'Marriage', 'event', 'family', 'couple', 1, 290),
  ('MARS', 'Marriage settlement', 'event', 'family', 'couple', 1, 300),
  ('DIVF', 'Divorce filed', 'event', 'family', 'couple', 1, 310),
  ('DIV', 'Divorce', 'event', 'family', 'couple', 1, 320),
  ('ANUL', 'Annulment', 'event', 'family', 'couple', 1, 330),
  ('EDUC', 'Education', 'attribute', 'attribute', 'individual', 1, 340),
  ('OCCU', 'Occupation', 'attribute', 'attribute', 'individual', 1, 350),
  ('RESI', 'Residence', 'attribute', 'attribute', 'group', 1, 360),
  ('CAST', 'Caste', 'attribute', 'attribute', 'individual', 1, 370),
  ('DSCR', 'Physical description', 'attribute', 'attribute', 'individual', 1, 380),
  ('IDNO', 'Identification number', 'attribute', 'attribute', 'individual', 1, 390),
  ('NATI', 'Nationality', 'attribute', 'attribute', 'individual', 1, 400),
  ('NCHI', 'Number of children', 'attribute', 'attribute', 'individual', 1, 410),
  ('NMR', 'Number of marriages', 'attribute', 'attribute', 'individual', 1, 420),
  ('PROP', 'Property', 'attribute', 'attribute', 'individual', 1, 430),
  ('RELI', 'Religion', 'attribute', 'attribute', 'individual', 1, 440),
  ('SSN', 'Social security number', 'attribute', 'attribute', 'individual', 1, 450),
  ('TITL', 'Title', 'attribute', 'attribute', 'individual', 1, 460),
  ('FACT', 'Fact', 'attribute', 'attribute', 'individual', 1, 470);

INSERT INTO role_type (code, name, is_builtin, sort_order) VALUES
  ('_PRIN', 'Principal', 1, 10),
  ('CHIL', 'Child', 1, 20),
  ('FATH', 'Father', 1, 30),
  ('MOTH', 'Mother', 1, 40),
  ('PARENT', 'Parent', 1, 50),
  ('HUSB', 'Husband', 1, 60),
  ('WIFE', 'Wife', 1, 70),
  ('SPOU', 'Spouse', 1, 80),
  ('GODP', 'Godparent', 1, 90),
  ('WITN', 'Witness', 1, 100),
  ('CLERGY', 'Clergy', 1, 110),
  ('OFFICIATOR', 'Officiator', 1, 120),
  ('_INFORMANT', 'Informant', 1, 130),
  ('FRIEND', 'Friend', 1, 140),
  ('NGHBR', 'Neighbor', 1, 150),
  ('MULTIPLE', 'Multiple', 1, 160),
  ('OTHER', 'Other', 1, 170);
