-- Script sections of the test screen DbForm
[find]
/* orders of one department, &1 = department */
select order_no, customer_nm   -- the columns read back
  from t_order
 where bumon_cd = '&1' and order_no >= :from_no
 order by order_no

[add]
insert into t_order (order_no, bumon_cd, customer_nm) values (:order_no, '20', 'script')

[mine]
select customer_nm from t_order where order_no = :order_no

[named]
insert into t_order (order_no, bumon_cd, customer_nm) values (:order_no, ':bumon_cd', :customer_nm)
