// log4net's logger and manager under the names that LLog uses.
global using ILSRLog = log4net.ILog;
global using LSRLogManager = log4net.LogManager;
