[list]
select '0' as chk, order_no, customer_nm from t_order
 where bumon_cd = ':bumon_cd' and order_no >= 900000 order by order_no

[close]
update t_order set customer_nm = concat(customer_nm, ' (done)') where order_no = :order_no
