using Android.App;

namespace CallstoLeadsApp;

[Activity(MainLauncher = true)]
public class MainActivity : MauiAppCompatActivity
{
}
