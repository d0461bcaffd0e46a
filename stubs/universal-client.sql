-- Stand-in for the database of the GalneLor Universal Client, with two connections: the
-- example's input. Load it with: sqlite3 <the database path in the README> < stubs/universal-client.sql
CREATE TABLE IF NOT EXISTS connections (id INTEGER PRIMARY KEY, name TEXT NOT NULL, username TEXT NOT NULL, password TEXT);
INSERT OR REPLACE INTO connections (id, name, username, password) VALUES (1, 'Team share', 'team@galnelor.example', 'team-secret');
INSERT OR REPLACE INTO connections (id, name, username, password) VALUES (2, 'Archive', 'archive@galnelor.example', 'archive-secret');
