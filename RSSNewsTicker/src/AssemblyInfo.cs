using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("0.9.6.0")]
[assembly: AssemblyDelaySign(false)]
[assembly: AssemblyKeyFile("")]
[assembly: AssemblyKeyName("")]
[assembly: InternalsVisibleTo("RSSNewsTicker.Tests")]
