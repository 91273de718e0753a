/*
 * Entry point: runs Velopack's start-up hooks, logging any failure, then creates, initializes and
 * runs the WPF App on an STA thread.
 */
using SolmeRel.Services;
using System;
using Velopack;

namespace SolmeRel;

public static class Program
{
	[STAThread]
    public static void Main()
    {
		try { VelopackApp.Build().Run(); }
		catch (Exception ex) { AppLog.Error("Update", "Velopack start-up hooks failed", ex); }

        App app = new App();
        app.InitializeComponent();
        app.Run();
    }
}
