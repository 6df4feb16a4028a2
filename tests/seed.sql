-- A few rows a table for the tests: device 5 in the window, device 6 beside it, rows on the
-- window's bounds (2016-12-26 10:00:00 and 2016-12-30 00:00:00) and one after it; device 7's rows
-- share a date or carry milliseconds, for paging.
INSERT INTO dtcevents (id, rdate, hand_code, bus_type, off_bit, obd_code, obd_ecu, jbus_spn, jbus_fmi, jbus_occ, lamp_bits) VALUES
    (1, '2016-12-26 10:00:00', 5, 1, 0, 'P0301', 16, 99, 9, 9, 2),
    (2, '2016-12-27 08:30:00', 5, 0, 1, 'P9999', 99, 110, 3, 7, 4),
    (3, '2016-12-28 12:00:00', 6, 1, 0, 'P0420', 17, 0, 0, 0, 0),
    (4, '2016-12-30 00:00:00', 5, 1, 0, 'P0171', 16, 0, 0, 0, 0),
    (5, '2016-12-31 00:00:00', 5, 1, 0, 'P0300', 16, 0, 0, 0, 0),
    (6, '2016-12-29 09:00:00', 7, 1, 0, 'P0301', 16, 0, 0, 0, 0),
    (7, '2016-12-29 09:00:00', 7, 1, 0, 'P0302', 16, 0, 0, 0, 0);
INSERT INTO enginein (id, rdate, hand_code, status_bits) VALUES
    (10, '2016-12-26 11:00:00', 5, 27),
    (11, '2016-12-27 11:00:00', 6, 4),
    (12, '2016-12-28 11:00:00', 5, 0),
    (13, '2016-12-29 11:00:00', 7, 0),
    (14, '2016-12-29 11:00:00', 7, 0);
INSERT INTO spreader_gps (id, rdate, hand_code, spreader_flag) VALUES
    (20, '2016-12-26 12:00:00', 5, 1),
    (21, '2016-12-27 12:00:00', 6, 1),
    (22, '2016-12-28 12:00:00', 5, 0),
    (23, '2016-12-29 12:00:00', 7, 0),
    (24, '2016-12-29 12:00:00', 7, 0),
    (25, '2016-12-29 13:00:00.250', 7, 0),
    (26, '2016-12-29 13:00:00.750', 7, 0);
