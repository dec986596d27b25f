// Przestrzenie nazw wskazane w DostepDoBazyZALTAREN.cs (using); nic z nich nie jest używane.
namespace KonfidencjaModel.Model
{
}
