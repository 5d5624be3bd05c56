/*
 * Declares a COM-visible dual interface, callable both through IDispatch and through its vtable.
 * Through it a client reads connection state and command progress, reads the outcome of the last
 * command, cancels a running command and starts the two copy commands.
 */
using System;
using JalsaVia.Util;
using System.Security;
using OpenNETCF.Desktop.Communication;
using System.Runtime.InteropServices;

namespace JalsaVia
{
    /// <summary>
    /// Four outcome values; LastCommandResult is exposed as an int, not as this enum type.
    /// </summary>
    public enum CommandResults { Success, Cancelled, Failed, Unknown };


    [Guid("22F98FF3-5CE5-470a-AC3C-D2FD465E2EA7")]
    [ComVisible(true)]
    [InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    interface ICommands
    {
        // Properties
        string TestFilesPath { get; }

        string ApplicationPath { get; }

        bool IsConnected { get; }


        bool CommandInProgress { get;  }

        int ProgressPercent
        { get; }

        string ProgressMessage
        {  get;  }

        // The last command
        int LastCommandResult
        { get; }

        string LastCommandErrorMessage
        { get; }


        void CancelCommand();

        // Console download commands
        void CopyTestFiles(string destinationPath);
        void CopyApplication(string sourcePath);        
    }

}
