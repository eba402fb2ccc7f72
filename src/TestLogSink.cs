/*
 * Writes each Serilog event as a text line to a UTF-8 file with auto-flush, and can switch to
 * another file at run time. Emit builds the line outside the lock and writes it under _syncRoot.
 * ChangeFilePath closes the writer and opens the new path under the same lock, so a write and a
 * switch do not interleave. Every file it opens first gets a header line with the UTC start time.
 */
using RaltaTia;
using Serilog.Core;
using Serilog.Events;
using System;
using System.IO;
using System.Text;

public class TestLogSink : ILogEventSink, IDisposable
{
    #region Fields
    private StreamWriter? _streamWriter;
    private string _currentFilePath;
    private readonly object _syncRoot = new object();
    #endregion

    #region Constructor
    public TestLogSink(string initialFilePath)
    {
        _currentFilePath = initialFilePath;
        // Opens in append mode, so an existing file keeps its content and the header is added
        // after it.
        _streamWriter = new StreamWriter(_currentFilePath, true, Encoding.UTF8)
        {
            AutoFlush = true
        };
        WriteHeader();
    }
    #endregion
    #region Methods
    private void WriteHeader()
    {
        var header = $"New log started...{DateTime.UtcNow.ToString("o")}";
        _streamWriter?.WriteLine(header);
    }
    #endregion

    #region ILogEventSink Methods
    public void Emit(LogEvent logEvent)
    {
        var timestamp = logEvent.Timestamp.ToString("o");
        var level = logEvent.Level.ToRalrinor().GetEnumDisplayName();
        var message = logEvent.RenderMessage();
        var exception = logEvent.Exception?.ToString();

        var logLine = $"{timestamp} [{level}] {message}";
        if (!string.IsNullOrEmpty(exception))
        {
            // Puts the exception text on the lines after the message.
            logLine += Environment.NewLine + exception;
        }

        lock (_syncRoot)
        {
            _streamWriter?.WriteLine(logLine);
        }
    }
    #endregion
    public void ChangeFilePath(string newFilePath)
    {
        lock (_syncRoot)
        {
            // Dispose the existing stream writer
            _streamWriter?.Dispose();
            _streamWriter = null;

            // Update the file path
            _currentFilePath = newFilePath;

            // Open a new file stream and create a new stream writer
            _streamWriter = new StreamWriter(_currentFilePath, true, Encoding.UTF8)
            {
                AutoFlush = true
            };
            WriteHeader();
        }
    }
    #region IDisposable Implementation
    public void Dispose()
    {
        _streamWriter?.Dispose();
    }
    #endregion
}
