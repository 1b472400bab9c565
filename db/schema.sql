-- Schema the framework reads, in its plainest form (MariaDB with sql_mode=ORACLE).

-- BaseSimpleLogic.getSessionId: select SEQ_SESSION_ID.nextval as s_id from dual
create sequence SEQ_SESSION_ID start with 1;

-- CodeUtil: code lists (a flat list has p_han_cd '')
create table m_hanyo (
    han_kbn  varchar(20)  not null,
    p_han_cd varchar(20)  default '' not null,
    han_cd   varchar(20)  not null,
    han_nm   varchar(100) not null,
    sort_key int,
    primary key (han_kbn, p_han_cd, han_cd)
);
create view v_hanyo_all as
    select han_kbn, han_cd, p_han_cd, han_cd as c_han_cd, han_nm, sort_key from m_hanyo;

-- BaseLogic.logOutput through BaseLogic.sql [logOutput]
create table t_log (
    batch_no  int,
    detail    varchar(256),
    log_date  timestamp default current_timestamp
);

-- ComboUtil.sql [bumonList] and [opeList]
create table m_bumon (
    bumon_cd    varchar(10) primary key,
    bumon_hyoji varchar(50) not null
);
create table m_ope_kind (
    ope_kind    varchar(10) primary key,
    ope_kind_nm varchar(50) not null
);

-- A header table and its detail lines for entry and search screens (database.conf [t_order])
create sequence SEQ_ORDER_NO start with 1000;
create table t_order (
    order_no    int primary key,
    order_date  varchar(8),
    bumon_cd    varchar(10),
    customer_nm varchar(50),
    ins_user    varchar(20),
    upd_user    varchar(20)
);
create table t_order_dtl (
    order_no int not null,
    line_no  int not null,
    item_nm  varchar(50),
    qty      int,
    price    decimal(12,2),
    amount   decimal(12,2),
    ins_user varchar(20),
    upd_user varchar(20),
    primary key (order_no, line_no)
);

insert into m_hanyo (han_kbn, p_han_cd, han_cd, han_nm, sort_key) values
    ('BUMON', '', '10', '営業部', 1), ('BUMON', '', '20', '総務部', 2),
    ('KA', '10', '01', '営業一課', 1), ('KA', '10', '02', '営業二課', 2), ('KA', '20', '01', '庶務課', 1);
insert into m_bumon (bumon_cd, bumon_hyoji) values ('10', '営業部'), ('20', '総務部');
insert into m_ope_kind (ope_kind, ope_kind_nm) values ('1', '登録'), ('2', '削除');
