[orders]
select order_no, customer_nm from t_order where order_no >= 900000 order by order_no

[none]
select order_no from t_order where order_no < 0
