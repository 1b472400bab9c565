-- BaseLogic.logOutput: &1 batch number, &2 detail
[logOutput]
insert into t_log (batch_no, detail) values (&1, '&2')
