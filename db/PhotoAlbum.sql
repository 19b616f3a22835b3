-- PhotoAlbum database: tables and one function per stored procedure that the library calls.
-- The SQL Server stand-in (stubs/SqlServer) calls each procedure as the PostgreSQL function of
-- the same name (lower-cased), with the parameters by name ("@" dropped, lower-cased).
--
-- Data model (every function keeps to it; one kind of id per column):
--   users               a person: id = "raw user id" (the callers' vUserId, vCreatedBy).
--   events              an event (the code's EventId); occasions: its occasions (OccId).
--   guest_groups        the guest groups of an event (the "Couple" group holds bride and groom).
--   guests              one user's place in one event: id = "guest id", what
--                       spGetUserEventsIdFoRole returns. role: 1 host (photos need no approval),
--                       2 bride, 3 groom, 4 guest; guest_group_id; created_by = user who invited.
--                       Columns called User_Id/UserId that callers compare with GetEventHost or
--                       pass to StoreAlbumAccess are guest ids.
--   guest_occasions     the occasions a guest is invited to.
--   albums              event, occasion, name, cover image, created_by (user id), dates.
--   album_photos        photos of an album; created_by = user id (StoreAlbumPhotos gets the raw id).
--                       A photo with a publish approval request shows in the album's photo lists
--                       (spGetAlbumPhotos, spGetAlbumPhotosLimit, spGetAlbumPhotoCount) only once
--                       approved; a photo without a request shows at once.
--   album_access        one row per album and guest id, with like/comment/upload flags (0/1).
--   photo_likes         one row per photo and guest id (like_count 1); a like of 0 removes it.
--   photo_comments      comments on photos, by guest id.
--   temp_image_chunks   the parts of a multi-part upload, kept under id_str in arrival order.
--   photo_approvals     publish approval requests per photo: req_status 0 pending, 1 approved,
--                       2 declined; created_by = guest id. approval_log: their action log.
-- Deleting an album removes its photos, access, likes and comments; deleting a photo removes its
-- likes, comments and approval requests (ON DELETE CASCADE below).
-- Parameters never share a name with a column (columns have underscores, parameters none), and
-- output columns are quoted under the names the C# readers use.

CREATE TABLE users (
    id          bigserial PRIMARY KEY,
    first_name  text NOT NULL,
    last_name   text NOT NULL
);

CREATE TABLE events (
    id          bigserial PRIMARY KEY,
    event_name  text NOT NULL,
    created_by  bigint REFERENCES users(id)
);

CREATE TABLE occasions (
    id          bigserial PRIMARY KEY,
    event_id    bigint NOT NULL REFERENCES events(id) ON DELETE CASCADE,
    occ_name    text NOT NULL,
    occ_image   text NOT NULL DEFAULT ''
);

CREATE TABLE guest_groups (
    id          bigserial PRIMARY KEY,
    event_id    bigint NOT NULL REFERENCES events(id) ON DELETE CASCADE,
    group_name  text NOT NULL
);

CREATE TABLE guests (
    id              bigserial PRIMARY KEY,
    user_id         bigint NOT NULL REFERENCES users(id),
    event_id        bigint NOT NULL REFERENCES events(id) ON DELETE CASCADE,
    role            integer NOT NULL DEFAULT 4 CHECK (role BETWEEN 1 AND 4),
    guest_group_id  bigint REFERENCES guest_groups(id),
    created_by      bigint REFERENCES users(id),
    UNIQUE (user_id, event_id)
);

CREATE TABLE guest_occasions (
    guest_id    bigint NOT NULL REFERENCES guests(id) ON DELETE CASCADE,
    occ_id      bigint NOT NULL REFERENCES occasions(id) ON DELETE CASCADE,
    PRIMARY KEY (guest_id, occ_id)
);

CREATE TABLE albums (
    id           bigserial PRIMARY KEY,
    event_id     bigint NOT NULL REFERENCES events(id) ON DELETE CASCADE,
    occ_id       bigint REFERENCES occasions(id),
    album_name   text NOT NULL,
    cover_image  text NOT NULL DEFAULT '',
    created_by   bigint NOT NULL,
    created_on   timestamp NOT NULL,
    updated_by   bigint,
    updated_on   timestamp
);

CREATE TABLE album_photos (
    id          bigserial PRIMARY KEY,
    album_id    bigint NOT NULL REFERENCES albums(id) ON DELETE CASCADE,
    photo_name  text NOT NULL,
    created_by  bigint NOT NULL,
    created_on  timestamp NOT NULL
);

CREATE TABLE album_access (
    album_id     bigint NOT NULL REFERENCES albums(id) ON DELETE CASCADE,
    guest_id     bigint NOT NULL REFERENCES guests(id) ON DELETE CASCADE,
    can_like     smallint NOT NULL DEFAULT 1,
    can_comment  smallint NOT NULL DEFAULT 1,
    can_upload   smallint NOT NULL DEFAULT 1,
    granted_by   bigint,
    created_on   timestamp,
    PRIMARY KEY (album_id, guest_id)
);

CREATE TABLE photo_likes (
    id          bigserial PRIMARY KEY,
    album_id    bigint NOT NULL REFERENCES albums(id) ON DELETE CASCADE,
    photo_id    bigint NOT NULL REFERENCES album_photos(id) ON DELETE CASCADE,
    guest_id    bigint NOT NULL REFERENCES guests(id) ON DELETE CASCADE,
    like_count  smallint NOT NULL DEFAULT 1,
    created_on  timestamp NOT NULL,
    UNIQUE (photo_id, guest_id)
);

CREATE TABLE photo_comments (
    id            bigserial PRIMARY KEY,
    album_id      bigint NOT NULL REFERENCES albums(id) ON DELETE CASCADE,
    photo_id      bigint NOT NULL REFERENCES album_photos(id) ON DELETE CASCADE,
    guest_id      bigint NOT NULL REFERENCES guests(id) ON DELETE CASCADE,
    comment_text  text NOT NULL,
    created_on    timestamp NOT NULL
);

CREATE TABLE temp_image_chunks (
    id          bigserial PRIMARY KEY,
    id_str      text NOT NULL,
    image_data  text NOT NULL
);
CREATE INDEX temp_image_chunks_id_str ON temp_image_chunks (id_str);

CREATE TABLE photo_approvals (
    id          bigserial PRIMARY KEY,
    photo_id    bigint NOT NULL REFERENCES album_photos(id) ON DELETE CASCADE,
    req_status  integer NOT NULL DEFAULT 0,
    created_by  bigint NOT NULL,
    created_on  timestamp NOT NULL,
    updated_by  bigint,
    updated_on  timestamp
);

CREATE TABLE approval_log (
    id           bigserial PRIMARY KEY,
    approval_id  bigint NOT NULL REFERENCES photo_approvals(id) ON DELETE CASCADE,
    guest_id     bigint NOT NULL,
    req_status   integer NOT NULL,
    created_on   timestamp NOT NULL
);

-- A photo shows in the album's photo lists unless it has an approval request that is not approved.
CREATE VIEW published_photos AS
    SELECT p.* FROM album_photos p
    WHERE NOT EXISTS (SELECT 1 FROM photo_approvals r WHERE r.photo_id = p.id AND r.req_status <> 1);

------------------------------------------------------------------------------------------------
-- Users, guests, groups
------------------------------------------------------------------------------------------------

-- @UserId is a raw user id: returns that user's guest id in the event (not a guest: 0, as the
-- callers' "0 without ErrorFlag" branch expects; a NULL would fail their Convert.ToInt32).
CREATE FUNCTION spgetusereventsidforole(userid bigint, eventid bigint) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT g.id FROM guests g WHERE g.user_id = userid AND g.event_id = eventid), 0);
$$;

-- @UserId is a raw user id (the callers' twins X2867 and W99 both pass one; the procedure has no
-- event): the user's highest role (lowest number) over their events.
CREATE FUNCTION spgetuserrole(userid bigint) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce(min(g.role), 0) FROM guests g WHERE g.user_id = userid;
$$;

-- Guest.GetUserEventRole. @UserId is a raw user id (W99 and X1544 pass one, and @EventId is only
-- needed for a raw id): the role of that user's guest in the event (not a guest: 0).
CREATE FUNCTION spgetusereventrole(userid bigint, eventid bigint) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT g.role FROM guests g WHERE g.user_id = userid AND g.event_id = eventid), 0);
$$;

-- Guest.GetGuestIdAndType. @UserId is a guest id (X1213; the procedure has no event, so only a
-- guest id fixes one place with one type). GuestId is that guest's raw user id, because both
-- callers match or pass it as a photo uploader (album_photos.created_by); GuestType is the role.
CREATE FUNCTION spgetguestidandtype(userid bigint)
RETURNS TABLE ("GuestId" bigint, "GuestType" integer)
LANGUAGE sql STABLE AS $$
    SELECT g.user_id, g.role FROM guests g WHERE g.id = userid;
$$;

-- @UserId is a raw user id (three callers pass vUserId, GetAlbumUserViewActivityLog the GuestId that
-- spGetGuestIdAndType gives for its guest id): the user's name if a guest of the event.
CREATE FUNCTION spgeteventusername(userid bigint, eventid bigint)
RETURNS TABLE ("User_Id" bigint, "FirstName" text, "LastName" text)
LANGUAGE sql STABLE AS $$
    SELECT u.id, u.first_name, u.last_name
    FROM guests g JOIN users u ON u.id = g.user_id
    WHERE g.user_id = userid AND g.event_id = eventid;
$$;

-- User_Id is a guest id (compared with album access and passed to spStoreAlbumAccess).
CREATE FUNCTION spgeteventhost(eventid bigint) RETURNS TABLE ("User_Id" bigint)
LANGUAGE sql STABLE AS $$
    SELECT g.id FROM guests g WHERE g.event_id = eventid AND g.role = 1 ORDER BY g.id;
$$;

CREATE FUNCTION spgeteventbridegroom(eventid bigint) RETURNS TABLE ("User_Id" bigint)
LANGUAGE sql STABLE AS $$
    SELECT g.id FROM guests g WHERE g.event_id = eventid AND g.role IN (2, 3) ORDER BY g.id;
$$;

-- The event's guest groups, with the number of guests in each. @UserId gets a guest id at X654,
-- X2628, X3861 and a raw user id at X2565, W263, W737: it does not filter, so every caller is right.
CREATE FUNCTION spgetusergroupaccess(userid bigint, eventid bigint)
RETURNS TABLE ("id" bigint, "Guest_Group" text, "AllowedCount" integer)
LANGUAGE sql STABLE AS $$
    SELECT gg.id, gg.group_name,
           (SELECT count(*) FROM guests g WHERE g.guest_group_id = gg.id)::integer
    FROM guest_groups gg WHERE gg.event_id = eventid ORDER BY gg.id;
$$;

CREATE FUNCTION spgeteventgroupidbygroupname(eventid bigint, groupname text) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT coalesce((SELECT gg.id FROM guest_groups gg
    WHERE gg.event_id = eventid AND lower(gg.group_name) = lower(groupname)
    ORDER BY gg.id LIMIT 1), 0);
$$;

-- The event's guests (host and couple included) whose name contains @SerchStr; User_Id is a guest
-- id, CreatedBy the user who invited them. @Orderby 1: by first and last name; otherwise by id.
CREATE FUNCTION geteventusernocompanion(eventid bigint, orderby integer, serchstr text)
RETURNS TABLE ("User_Id" bigint, "FirstName" text, "LastName" text, "Guest_Group_Id" bigint,
               "CreatedBy" bigint, "UFirstName" text, "ULastName" text)
LANGUAGE sql STABLE AS $$
    SELECT g.id, u.first_name, u.last_name, g.guest_group_id, g.created_by,
           coalesce(c.first_name, ''), coalesce(c.last_name, '')
    FROM guests g JOIN users u ON u.id = g.user_id LEFT JOIN users c ON c.id = g.created_by
    WHERE g.event_id = eventid
      AND strpos(lower(u.first_name || ' ' || u.last_name), lower(coalesce(serchstr, ''))) > 0
    ORDER BY CASE WHEN orderby = 1 THEN lower(u.first_name || ' ' || u.last_name) END, g.id;
$$;

-- Guest.GetEventUserOrderBy_New: as GetEventUserNoCompanion, only the guests invited to @OccId.
CREATE FUNCTION spgeteventuserorderby_new(eventid bigint, orderby integer, serchstr text, occid bigint)
RETURNS TABLE ("UserId" bigint, "FirstName" text, "LastName" text, "GuestGroupId" bigint,
               "CreatedBy" bigint, "CreatedName" text)
LANGUAGE sql STABLE AS $$
    SELECT g.id, u.first_name, u.last_name, g.guest_group_id, g.created_by,
           coalesce(c.first_name || ' ' || c.last_name, '')
    FROM guests g JOIN users u ON u.id = g.user_id LEFT JOIN users c ON c.id = g.created_by
    WHERE g.event_id = eventid
      AND EXISTS (SELECT 1 FROM guest_occasions go WHERE go.guest_id = g.id AND go.occ_id = occid)
      AND strpos(lower(u.first_name || ' ' || u.last_name), lower(coalesce(serchstr, ''))) > 0
    ORDER BY CASE WHEN orderby = 1 THEN lower(u.first_name || ' ' || u.last_name) END, g.id;
$$;

------------------------------------------------------------------------------------------------
-- Albums
------------------------------------------------------------------------------------------------

CREATE FUNCTION spstorephotoalbum(albumname text, occid bigint, eventid bigint, createdby bigint,
                                  createdon timestamp)
RETURNS TABLE ("AlbumId" bigint)
LANGUAGE sql AS $$
    INSERT INTO albums (event_id, occ_id, album_name, created_by, created_on)
    VALUES (eventid, occid, albumname, createdby, createdon)
    RETURNING id;
$$;

CREATE FUNCTION spupdatealbumdetails(albumid bigint, albumname text, createdby bigint, createdon timestamp)
RETURNS void LANGUAGE sql AS $$
    UPDATE albums SET album_name = albumname, updated_by = createdby, updated_on = createdon
    WHERE id = albumid;
$$;

CREATE FUNCTION spupdatealbumdet(albumid bigint, imagename text, createdby bigint, createdon timestamp)
RETURNS void LANGUAGE sql AS $$
    UPDATE albums SET cover_image = imagename, updated_by = createdby, updated_on = createdon
    WHERE id = albumid;
$$;

CREATE FUNCTION spstorealbumcoverimage(albumid bigint, imagename text, createdby bigint)
RETURNS void LANGUAGE sql AS $$
    UPDATE albums SET cover_image = imagename, updated_by = createdby, updated_on = localtimestamp(0)
    WHERE id = albumid;
$$;

CREATE FUNCTION spgetalbumdetbyalbumid(albumid bigint)
RETURNS TABLE ("Album_id" bigint, "Album_Name" text, "ImageName" text)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, a.cover_image FROM albums a WHERE a.id = albumid;
$$;

CREATE FUNCTION spgetalbumname(albumid bigint) RETURNS text
LANGUAGE sql STABLE AS $$
    SELECT a.album_name FROM albums a WHERE a.id = albumid;
$$;

-- @UserId is a raw user id (X775, X2862 and W93 pass one): the event's albums
-- that this user's guest has access to. Account_Id carries the event id, Event_Image the
-- occasion's image (the callers build an Eventimage/<OccId>/ URL from it).
CREATE FUNCTION spgetphotoalbumdetails(eventid bigint, userid bigint)
RETURNS TABLE ("Id" bigint, "Album_Name" text, "Occ_Id" bigint, "Occ_Name" text, "Account_Id" bigint,
               "Event_Name" text, "Event_Image" text, "Cover_Image" text)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, a.occ_id, coalesce(o.occ_name, ''), a.event_id, e.event_name,
           coalesce(o.occ_image, ''), a.cover_image
    FROM albums a JOIN events e ON e.id = a.event_id LEFT JOIN occasions o ON o.id = a.occ_id
    WHERE a.event_id = eventid
      AND EXISTS (SELECT 1 FROM album_access aa JOIN guests g ON g.id = aa.guest_id
                  WHERE aa.album_id = a.id AND g.user_id = userid AND g.event_id = eventid)
    ORDER BY a.id;
$$;

-- @AlbumName carries the album id (DB2080 sends it as BigInt); the album and all that hangs on it go.
CREATE FUNCTION deletealbumweb(albumname bigint, occid bigint, eventid bigint, createdby bigint)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM albums WHERE id = albumname AND event_id = eventid;
$$;

------------------------------------------------------------------------------------------------
-- Photos and multi-part upload chunks
------------------------------------------------------------------------------------------------

-- @CreatedBy is a raw user id. Returns the new photo id.
CREATE FUNCTION storealbumphotos(albumid bigint, photoname text, createdby bigint, createdon timestamp)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO album_photos (album_id, photo_name, created_by, created_on)
    VALUES (albumid, photoname, createdby, createdon)
    RETURNING id;
$$;

CREATE FUNCTION storealbumphotosweb(albumid bigint, photoname text, createdby bigint, createdon timestamp)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO album_photos (album_id, photo_name, created_by, created_on)
    VALUES (albumid, photoname, createdby, createdon);
$$;

CREATE FUNCTION spdeletealbumimage(albumid bigint, photoid bigint, userid bigint, updatedon timestamp)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM album_photos WHERE id = photoid AND album_id = albumid;
$$;

CREATE FUNCTION deletealbumphotosweb(albumid bigint, photoid bigint, createdby bigint)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM album_photos WHERE id = photoid AND album_id = albumid;
$$;

CREATE FUNCTION spgetalbumphotos(albumid bigint)
RETURNS TABLE ("AlbumId" bigint, "Album_Name" text, "Photo_Name" text, "Id" bigint)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, p.photo_name, p.id
    FROM published_photos p JOIN albums a ON a.id = p.album_id
    WHERE p.album_id = albumid ORDER BY p.id;
$$;

-- Pages are 1-based.
CREATE FUNCTION spgetalbumphotoslimit(albumid bigint, pageno integer, "limit" integer)
RETURNS TABLE ("AlbumId" bigint, "Album_Name" text, "Photo_Name" text, "Id" bigint)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, p.photo_name, p.id
    FROM published_photos p JOIN albums a ON a.id = p.album_id
    WHERE p.album_id = $1 ORDER BY p.id
    LIMIT greatest($3, 0) OFFSET (greatest($2, 1) - 1) * greatest($3, 0);
$$;

CREATE FUNCTION spgetalbumphotocount(albumid bigint) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT count(*) FROM published_photos p WHERE p.album_id = albumid;
$$;

-- @UserId is a raw user id, the uploader (X2022, X3575; X2180 passes spGetGuestIdAndType's GuestId).
CREATE FUNCTION spgetalbumuserphotocount(albumid bigint, userid bigint) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT count(*) FROM album_photos p WHERE p.album_id = albumid AND p.created_by = userid;
$$;

-- @UserId is a raw user id (the uploader), as for spGetAlbumUserPhotoCount.
CREATE FUNCTION spgetuseruploadphotolist(albumid bigint, userid bigint, eventid bigint)
RETURNS TABLE ("Id" bigint, "Photo_Name" text, "CreatedBy" bigint, "FirstName" text, "LastName" text,
               "CreatedOn" timestamp)
LANGUAGE sql STABLE AS $$
    SELECT p.id, p.photo_name, p.created_by, u.first_name, u.last_name, p.created_on
    FROM album_photos p JOIN users u ON u.id = p.created_by
    WHERE p.album_id = albumid AND p.created_by = userid ORDER BY p.created_on, p.id;
$$;

-- Photos per uploader; CreatedBy is a raw user id.
CREATE FUNCTION spgetalbumuserphotocountbyalbum(albumid bigint, eventid bigint)
RETURNS TABLE ("Id" bigint, "Album_Name" text, "CreatedBy" bigint, "FirstName" text, "LastName" text,
               "PhotoCount" integer)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, p.created_by, u.first_name, u.last_name, count(*)::integer
    FROM album_photos p JOIN albums a ON a.id = p.album_id JOIN users u ON u.id = p.created_by
    WHERE p.album_id = albumid
    GROUP BY a.id, a.album_name, p.created_by, u.first_name, u.last_name
    ORDER BY p.created_by;
$$;

CREATE FUNCTION spstoretampimagedata(idstr text, imgdata text)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO temp_image_chunks (id_str, image_data) VALUES (idstr, imgdata);
$$;

CREATE FUNCTION spgettampimgdata(idstr text) RETURNS TABLE ("ImageData" text)
LANGUAGE sql STABLE AS $$
    SELECT c.image_data FROM temp_image_chunks c WHERE c.id_str = idstr ORDER BY c.id;
$$;

CREATE FUNCTION spdeletetampimgdata(idstr text)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM temp_image_chunks WHERE id_str = idstr;
$$;

------------------------------------------------------------------------------------------------
-- Album access (guest ids)
------------------------------------------------------------------------------------------------

-- @GuestId is a guest id, @UserId the raw user id of who grants it. One row per album and guest.
CREATE FUNCTION spstorealbumaccess(albumid bigint, guestid bigint, eventid bigint, userid bigint,
                                   createdon timestamp)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO album_access (album_id, guest_id, granted_by, created_on)
    VALUES (albumid, guestid, userid, createdon)
    ON CONFLICT (album_id, guest_id) DO NOTHING;
$$;

CREATE FUNCTION spstorealbumnoaccess(albumid bigint, guestid bigint, eventid bigint, userid bigint,
                                     createdon timestamp)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM album_access WHERE album_id = albumid AND guest_id = guestid;
$$;

-- @UserId is a guest id (the one caller passes the UserId of the access list, a guest id).
CREATE FUNCTION spupdatealbumuseraccess(albumid bigint, userid bigint, eventid bigint,
                                        photolike smallint, photocomment smallint, photoupload smallint)
RETURNS void LANGUAGE sql AS $$
    UPDATE album_access SET can_like = photolike, can_comment = photocomment, can_upload = photoupload
    WHERE album_id = albumid AND guest_id = userid;
$$;

-- The guests with access to the album whose name contains @SearchStr; UserId is a guest id.
CREATE FUNCTION spgetalbumuseraccess(albumid bigint, eventid bigint, searchstr text)
RETURNS TABLE ("Album_Id" bigint, "UserId" bigint, "FirstName" text, "LastName" text,
               "Album_Like" smallint, "AlbumComment" smallint, "Photo_Upload" smallint,
               "Guest_Group_Id" bigint, "Group_Name" text)
LANGUAGE sql STABLE AS $$
    SELECT aa.album_id, g.id, u.first_name, u.last_name, aa.can_like, aa.can_comment, aa.can_upload,
           coalesce(g.guest_group_id, 0), coalesce(gg.group_name, '')
    FROM album_access aa JOIN guests g ON g.id = aa.guest_id JOIN users u ON u.id = g.user_id
         LEFT JOIN guest_groups gg ON gg.id = g.guest_group_id
    WHERE aa.album_id = albumid AND g.event_id = eventid
      AND strpos(lower(u.first_name || ' ' || u.last_name), lower(coalesce(searchstr, ''))) > 0
    ORDER BY g.guest_group_id, g.id;
$$;

-- @UserId is a guest id (X329, X1031, X3107).
CREATE FUNCTION spgetuseralbumaccess(albumid bigint, userid bigint)
RETURNS TABLE ("Album_Like" smallint, "AlbumComment" smallint, "Photo_Upload" smallint)
LANGUAGE sql STABLE AS $$
    SELECT aa.can_like, aa.can_comment, aa.can_upload FROM album_access aa
    WHERE aa.album_id = albumid AND aa.guest_id = userid;
$$;

------------------------------------------------------------------------------------------------
-- Likes (guest ids)
------------------------------------------------------------------------------------------------

-- @UserId is a guest id. Sets this guest's like of the photo: 0 takes it back, any other value likes.
CREATE FUNCTION spstorealbumlikecomment(albumid bigint, userid bigint, likecount smallint,
                                        createdon timestamp, albumphotoid bigint)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM photo_likes WHERE photo_id = albumphotoid AND guest_id = userid AND likecount = 0;
    INSERT INTO photo_likes (album_id, photo_id, guest_id, like_count, created_on)
    SELECT albumid, albumphotoid, userid, 1, createdon WHERE likecount <> 0
    ON CONFLICT (photo_id, guest_id) DO NOTHING;
$$;

CREATE FUNCTION spgetalbulikecount(albumid bigint) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT count(*) FROM photo_likes l WHERE l.album_id = albumid;
$$;

CREATE FUNCTION spgetphotototallike(albumid bigint, albumphotoid bigint) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT count(*) FROM photo_likes l WHERE l.album_id = albumid AND l.photo_id = albumphotoid;
$$;

-- @UserId is a guest id (X940, X3008). 1 if this guest likes the photo.
CREATE FUNCTION spcheckphotolikeornot(albumid bigint, albumphotoid bigint, userid bigint) RETURNS integer
LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN EXISTS (SELECT 1 FROM photo_likes l WHERE l.album_id = albumid
                             AND l.photo_id = albumphotoid AND l.guest_id = userid) THEN 1 ELSE 0 END;
$$;

-- Who liked the photo, newest first; User_Id is a guest id.
CREATE FUNCTION spgetphotolikes(albumid bigint, albumphotoid bigint)
RETURNS TABLE ("Id" bigint, "Like_Count" smallint, "CreatedOn" timestamp, "User_Id" bigint,
               "FirstName" text, "LastName" text)
LANGUAGE sql STABLE AS $$
    SELECT l.id, l.like_count, l.created_on, l.guest_id, u.first_name, u.last_name
    FROM photo_likes l JOIN guests g ON g.id = l.guest_id JOIN users u ON u.id = g.user_id
    WHERE l.album_id = albumid AND l.photo_id = albumphotoid
    ORDER BY l.created_on DESC, l.id DESC;
$$;

CREATE FUNCTION spgetphototop3like(albumid bigint, albumphotoid bigint)
RETURNS TABLE ("Id" bigint, "Like_Count" smallint, "CreatedOn" timestamp, "User_Id" bigint,
               "FirstName" text, "LastName" text)
LANGUAGE sql STABLE AS $$
    SELECT * FROM spgetphotolikes(albumid, albumphotoid) LIMIT 3;
$$;

-- Likes per guest in the album; User_Id is a guest id. @UserId (the viewer's guest id) does not filter.
CREATE FUNCTION spgetalbumuserlikecount(albumid bigint, eventid bigint, userid bigint)
RETURNS TABLE ("Id" bigint, "Album_Name" text, "User_Id" bigint, "FirstName" text, "LastName" text,
               "LikeCount" integer)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, l.guest_id, u.first_name, u.last_name, count(*)::integer
    FROM photo_likes l JOIN albums a ON a.id = l.album_id
         JOIN guests g ON g.id = l.guest_id JOIN users u ON u.id = g.user_id
    WHERE l.album_id = albumid
    GROUP BY a.id, a.album_name, l.guest_id, u.first_name, u.last_name
    ORDER BY l.guest_id;
$$;

-- @UserId is a guest id (X1849): the photos this guest liked in the album. User_Id is the guest's raw
-- user id: the one caller, GetAlbumUserView, picks the rows by its vUserId.
CREATE FUNCTION spgetalbumphotouserlike(albumid bigint, userid bigint)
RETURNS TABLE ("Album_Id" bigint, "User_Id" bigint, "AlbumPhotoId" bigint, "Photo_Name" text,
               "Like_Count" smallint, "CreatedOn" timestamp)
LANGUAGE sql STABLE AS $$
    SELECT l.album_id, g.user_id, l.photo_id, p.photo_name, l.like_count, l.created_on
    FROM photo_likes l JOIN album_photos p ON p.id = l.photo_id JOIN guests g ON g.id = l.guest_id
    WHERE l.album_id = albumid AND l.guest_id = userid
    ORDER BY l.created_on, l.id;
$$;

------------------------------------------------------------------------------------------------
-- Comments (guest ids)
------------------------------------------------------------------------------------------------

-- @UserId is a guest id.
CREATE FUNCTION spstorealbumcomment(albumid bigint, userid bigint, comment text, createdon timestamp,
                                    albumphotoid bigint)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO photo_comments (album_id, photo_id, guest_id, comment_text, created_on)
    VALUES (albumid, albumphotoid, userid, comment, createdon);
$$;

CREATE FUNCTION spdeletecomment(albumid bigint, commentid bigint)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM photo_comments WHERE id = commentid AND album_id = albumid;
$$;

-- One row per comment in the album (callers count the rows).
CREATE FUNCTION spgetalbumcommentcount(albumid bigint) RETURNS TABLE ("Comment" text)
LANGUAGE sql STABLE AS $$
    SELECT c.comment_text FROM photo_comments c WHERE c.album_id = albumid ORDER BY c.id;
$$;

CREATE FUNCTION spgetphotototalcomment(albumid bigint, albumphotoid bigint) RETURNS bigint
LANGUAGE sql STABLE AS $$
    SELECT count(*) FROM photo_comments c WHERE c.album_id = albumid AND c.photo_id = albumphotoid;
$$;

-- All comments on the photo, newest first; User_Id is the commenter's raw user id: the callers
-- (GetPhotoComment, GetPhotoCommentXML, GetPhotoCommentWeb) have no event to convert with and set
-- DeleteFlag where it equals their vUserId.
CREATE FUNCTION spgetphotocommentweb(albumid bigint, albumphotoid bigint)
RETURNS TABLE ("Id" bigint, "Comment" text, "CreatedOn" timestamp, "User_Id" bigint,
               "FirstName" text, "LastName" text)
LANGUAGE sql STABLE AS $$
    SELECT c.id, c.comment_text, c.created_on, g.user_id, u.first_name, u.last_name
    FROM photo_comments c JOIN guests g ON g.id = c.guest_id JOIN users u ON u.id = g.user_id
    WHERE c.album_id = albumid AND c.photo_id = albumphotoid
    ORDER BY c.created_on DESC, c.id DESC;
$$;

-- The two newest comments on the photo; User_Id is a guest id (X995 compares it with the converted id).
CREATE FUNCTION spgetphototop2comments(albumid bigint, albumphotoid bigint)
RETURNS TABLE ("Id" bigint, "Comment" text, "CreatedOn" timestamp, "User_Id" bigint,
               "FirstName" text, "LastName" text)
LANGUAGE sql STABLE AS $$
    SELECT c.id, c.comment_text, c.created_on, c.guest_id, u.first_name, u.last_name
    FROM photo_comments c JOIN guests g ON g.id = c.guest_id JOIN users u ON u.id = g.user_id
    WHERE c.album_id = albumid AND c.photo_id = albumphotoid
    ORDER BY c.created_on DESC, c.id DESC LIMIT 2;
$$;

-- Pages are 1-based, newest comment first; User_Id is a raw user id, as in spGetPhotoCommentWeb.
CREATE FUNCTION spgetphotocomment(albumid bigint, albumphotoid bigint, pageno integer, "limit" integer)
RETURNS TABLE ("Id" bigint, "Comment" text, "CreatedOn" timestamp, "User_Id" bigint,
               "FirstName" text, "LastName" text)
LANGUAGE sql STABLE AS $$
    SELECT * FROM spgetphotocommentweb($1, $2)
    LIMIT greatest($4, 0) OFFSET (greatest($3, 1) - 1) * greatest($4, 0);
$$;

-- Comments per guest in the album; User_Id is a guest id. @UserId does not filter.
CREATE FUNCTION spgetalbumusercommentcount(albumid bigint, eventid bigint, userid bigint)
RETURNS TABLE ("Id" bigint, "Album_Name" text, "User_Id" bigint, "FirstName" text, "LastName" text,
               "CommentCount" integer)
LANGUAGE sql STABLE AS $$
    SELECT a.id, a.album_name, c.guest_id, u.first_name, u.last_name, count(*)::integer
    FROM photo_comments c JOIN albums a ON a.id = c.album_id
         JOIN guests g ON g.id = c.guest_id JOIN users u ON u.id = g.user_id
    WHERE c.album_id = albumid
    GROUP BY a.id, a.album_name, c.guest_id, u.first_name, u.last_name
    ORDER BY c.guest_id;
$$;

-- @UserId is a guest id (X1854): this guest's comments in the album. User_Id is the guest's raw user
-- id, as in spGetAlbumPhotoUserLike.
CREATE FUNCTION spgetalbumphotousercomment(albumid bigint, userid bigint)
RETURNS TABLE ("Album_Id" bigint, "User_Id" bigint, "AlbumPhotoId" bigint, "Photo_Name" text,
               "Comment" text, "CreatedOn" timestamp)
LANGUAGE sql STABLE AS $$
    SELECT c.album_id, g.user_id, c.photo_id, p.photo_name, c.comment_text, c.created_on
    FROM photo_comments c JOIN album_photos p ON p.id = c.photo_id JOIN guests g ON g.id = c.guest_id
    WHERE c.album_id = albumid AND c.guest_id = userid
    ORDER BY c.created_on, c.id;
$$;

-- @UserId is a guest id (X1993 converts; X2151 passes its vUserId, a guest id as GetAlbumUserLikeCommentCount
-- lists them): this guest's likes (Like_Count 1, empty Comment) and comments (Like_Count 0) in the album,
-- in date order.
CREATE FUNCTION spgetalbumphotouserlikecomment(albumid bigint, userid bigint)
RETURNS TABLE ("Album_Id" bigint, "User_Id" bigint, "AlbumPhotoId" bigint, "Photo_Name" text,
               "Like_Count" smallint, "Comment" text, "CreatedOn" timestamp, "PhotoName" text)
LANGUAGE sql STABLE AS $$
    SELECT x.album_id, x.guest_id, x.photo_id, p.photo_name, x.like_count, x.body, x.created_on, p.photo_name
    FROM (SELECT l.album_id, l.guest_id, l.photo_id, l.like_count, ''::text AS body, l.created_on, l.id, 1 AS k
          FROM photo_likes l WHERE l.album_id = albumid AND l.guest_id = userid
          UNION ALL
          SELECT c.album_id, c.guest_id, c.photo_id, 0::smallint, c.comment_text, c.created_on, c.id, 2
          FROM photo_comments c WHERE c.album_id = albumid AND c.guest_id = userid) x
    JOIN album_photos p ON p.id = x.photo_id
    ORDER BY x.created_on, x.k, x.id;
$$;

-- @UserId is a raw user id (the one caller, X3508, passes vUserId): that user's likes and comments
-- in the album (IsPhotoCount 0) and the photos they uploaded to it (IsPhotoCount 1), in date order.
CREATE FUNCTION spgetalbumphotouserlikecommentweb(albumid bigint, userid bigint)
RETURNS TABLE ("Album_Id" bigint, "User_Id" bigint, "AlbumPhotoId" bigint, "Photo_Name" text,
               "Like_Count" smallint, "Comment" text, "CreatedOn" timestamp, "PhotoName" text,
               "IsPhotoCount" integer)
LANGUAGE sql STABLE AS $$
    SELECT x.album_id, userid, x.photo_id, p.photo_name, x.like_count, x.body, x.created_on, p.photo_name, x.k
    FROM (SELECT l.album_id, l.photo_id, l.like_count, ''::text AS body, l.created_on, l.id, 0 AS k
          FROM photo_likes l JOIN guests g ON g.id = l.guest_id
          WHERE l.album_id = albumid AND g.user_id = userid
          UNION ALL
          SELECT c.album_id, c.photo_id, 0::smallint, c.comment_text, c.created_on, c.id, 0
          FROM photo_comments c JOIN guests g ON g.id = c.guest_id
          WHERE c.album_id = albumid AND g.user_id = userid
          UNION ALL
          SELECT ap.album_id, ap.id, 0::smallint, '', ap.created_on, ap.id, 1
          FROM album_photos ap WHERE ap.album_id = albumid AND ap.created_by = userid) x
    JOIN album_photos p ON p.id = x.photo_id
    ORDER BY x.created_on, x.k, x.id;
$$;

------------------------------------------------------------------------------------------------
-- Photo publish approvals (created_by and the log's user are guest ids)
------------------------------------------------------------------------------------------------

-- @AlbPhoId is the photo id, @CreatedBy a guest id. Returns the new request id.
CREATE FUNCTION sp_storephopublappr(albphoid bigint, reqstatus integer, createdby bigint, createdon timestamp)
RETURNS bigint LANGUAGE sql AS $$
    INSERT INTO photo_approvals (photo_id, req_status, created_by, created_on)
    VALUES (albphoid, reqstatus, createdby, createdon)
    RETURNING id;
$$;

CREATE FUNCTION sp_updatephopubapprreqstatus(phopubapprid bigint, reqstatus integer, userid bigint, date timestamp)
RETURNS void LANGUAGE sql AS $$
    UPDATE photo_approvals SET req_status = reqstatus, updated_by = userid, updated_on = date
    WHERE id = phopubapprid;
$$;

CREATE FUNCTION sp_storephotoappactlog(phopubapprid bigint, userid bigint, createdon timestamp, reqstatus integer)
RETURNS void LANGUAGE sql AS $$
    INSERT INTO approval_log (approval_id, guest_id, req_status, created_on)
    VALUES (phopubapprid, userid, reqstatus, createdon);
$$;

CREATE FUNCTION sp_deletephpubappr(phopubapprid bigint, userid bigint, updatedon timestamp)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM photo_approvals WHERE id = phopubapprid;
$$;

CREATE FUNCTION sp_deletephpubapprbyalphtsid(albumphotosid bigint, userid bigint, updatedon timestamp)
RETURNS void LANGUAGE sql AS $$
    DELETE FROM photo_approvals WHERE photo_id = albumphotosid;
$$;

-- The album's requests with @ReqStatus (4: all). @Flag 1 orders them by uploader (callers group by
-- CreatedBy), otherwise by day, newest first. CreatedBy is a guest id.
CREATE FUNCTION sp_getphopubapprdata(reqstatus integer, flag integer, eventid bigint, albumid bigint)
RETURNS TABLE ("Id" bigint, "AlbumPhotosId" bigint, "Req_Status" integer, "CreatedBy" bigint,
               "CreatedOn" timestamp, "AlbumId" bigint, "FirstName" text, "LastName" text,
               "Photo_Name" text)
LANGUAGE sql STABLE AS $$
    SELECT r.id, r.photo_id, r.req_status, r.created_by, r.created_on, p.album_id,
           coalesce(u.first_name, ''), coalesce(u.last_name, ''), p.photo_name
    FROM photo_approvals r JOIN album_photos p ON p.id = r.photo_id JOIN albums a ON a.id = p.album_id
         LEFT JOIN guests g ON g.id = r.created_by LEFT JOIN users u ON u.id = g.user_id
    WHERE a.event_id = $3 AND p.album_id = $4 AND ($1 = 4 OR r.req_status = $1)
    ORDER BY CASE WHEN $2 = 1 THEN r.created_by END, r.created_on DESC, r.id DESC;
$$;

-- One guest's requests (@UserId is a guest id, X284) in the album, by day, newest first.
CREATE FUNCTION sp_getguestphopubapprdata(reqstatus integer, eventid bigint, userid bigint, albumid bigint)
RETURNS TABLE ("Id" bigint, "AlbumPhotosId" bigint, "Req_Status" integer, "CreatedBy" bigint,
               "CreatedOn" timestamp, "AlbumId" bigint, "FirstName" text, "LastName" text,
               "Photo_Name" text)
LANGUAGE sql STABLE AS $$
    SELECT d.* FROM sp_getphopubapprdata($1, 0, $2, $4) d WHERE d."CreatedBy" = $3;
$$;
