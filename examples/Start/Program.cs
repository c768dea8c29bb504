// Does the Android host's part of starting the program, through stubs/Android, and no more: the
// main thread's loop, the [Application] class and its OnCreate, then the MainLauncher activity.
// The app's log goes to the console (logcat). As on a device, an exception no handler takes
// ends the process.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Environment = System.Environment;

Looper.PrepareMainLooper();
// The app's personal folder (its local stores) is the device's files folder, as on Android.
Environment.SetEnvironmentVariable("HOME", System.IO.Directory.CreateDirectory(System.IO.Path.Combine(AndroidHost.DataDir, "files")).FullName);
System.IO.Directory.SetCurrentDirectory(Environment.GetEnvironmentVariable("HOME"));
// Here the personal folder is HOME/Documents, and only once that folder exists.
System.IO.Directory.CreateDirectory("Documents");

var app = new rCloudMobile.Droid.App(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
app.OnCreate();

Type launcher = typeof(rCloudMobile.Droid.App).Assembly.GetTypes()
    .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
app.StartActivity(new Intent(app, launcher).AddFlags(ActivityFlags.NewTask));

// The app's handler is called first; when it leaves the exception unhandled, the main loop runs nothing more.
Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += (sender, e) =>
{
    if (!e.Handled) Looper.MainLooper.Quit();
};

Looper.Loop();
Console.WriteLine("Process ended: " + AndroidHost.Crashes[0].Message);
return 1;
