// Przestrzenie nazw importowane przez LoginActivity. To, czego LoginActivity z nich używa (SharedPrefsManager,
// RestApi), jest w przestrzeni ZenvaTix; same przestrzenie są puste.
namespace ZenvaTix.Helpers
{
}

namespace ZenvaTix.RestAPI
{
}
