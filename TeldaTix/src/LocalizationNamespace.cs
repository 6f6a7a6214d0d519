// Declares the TeldaTix.Localization namespace, which LocalizationParams.cs imports. The
// localization types themselves live in the TeldaTix namespace.
namespace TeldaTix.Localization
{
}
