-- Sample data: the smallest event that lets every job run. Ids (fixed; sequences restart past them):
--   event 11 "Anna & Tom's Wedding"; occasions 21 "Ceremony", 22 "Reception"
--   guest groups 31 "Couple", 32 "Family", 33 "Friends"
--   user  guest  name            role       group    invited to
--   101   201    Helen Host      1 host     Family   21, 22
--   102   202    Anna Bride      2 bride    Couple   21, 22
--   103   203    Tom Groom       3 groom    Couple   21, 22
--   104   204    Alice Archer    4 guest    Family   21, 22
--   105   205    Ben Baker       4 guest    Family   21
--   106   206    Cara Cole       4 guest    Friends  21, 22
--   107   207    Dan Dale        4 guest    Friends  22
--   108   -      Zoe Outsider    (a user who is not a guest of event 11)
-- No albums: the tests and the example make their own.

INSERT INTO users (id, first_name, last_name) VALUES
    (101, 'Helen', 'Host'), (102, 'Anna', 'Bride'), (103, 'Tom', 'Groom'),
    (104, 'Alice', 'Archer'), (105, 'Ben', 'Baker'), (106, 'Cara', 'Cole'), (107, 'Dan', 'Dale'),
    (108, 'Zoe', 'Outsider');

INSERT INTO events (id, event_name, created_by) VALUES (11, 'Anna & Tom''s Wedding', 101);

INSERT INTO occasions (id, event_id, occ_name, occ_image) VALUES
    (21, 11, 'Ceremony', 'ceremony.jpg'), (22, 11, 'Reception', 'reception.jpg');

INSERT INTO guest_groups (id, event_id, group_name) VALUES
    (31, 11, 'Couple'), (32, 11, 'Family'), (33, 11, 'Friends');

INSERT INTO guests (id, user_id, event_id, role, guest_group_id, created_by) VALUES
    (201, 101, 11, 1, 32, 101), (202, 102, 11, 2, 31, 101), (203, 103, 11, 3, 31, 101),
    (204, 104, 11, 4, 32, 101), (205, 105, 11, 4, 32, 101), (206, 106, 11, 4, 33, 102),
    (207, 107, 11, 4, 33, 102);

INSERT INTO guest_occasions (guest_id, occ_id) VALUES
    (201, 21), (201, 22), (202, 21), (202, 22), (203, 21), (203, 22),
    (204, 21), (204, 22), (205, 21), (206, 21), (206, 22), (207, 22);

SELECT setval('users_id_seq', 1000), setval('events_id_seq', 1000), setval('occasions_id_seq', 1000),
       setval('guest_groups_id_seq', 1000), setval('guests_id_seq', 1000);
