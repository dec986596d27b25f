namespace SqlServerStandIn { static class Program { static void Main() {} } }
