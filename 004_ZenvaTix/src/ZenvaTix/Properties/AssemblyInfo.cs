using System.Runtime.CompilerServices;

// RestApi i settery Stale są internal; testy wołają je tak jak ekrany aplikacji.
[assembly: InternalsVisibleTo("ZenvaTix.Tests")]
