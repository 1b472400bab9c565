[bumonList]
select bumon_cd, bumon_hyoji from m_bumon order by bumon_cd

[opeList]
select ope_kind, ope_kind_nm from m_ope_kind order by ope_kind
