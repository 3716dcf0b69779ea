// Stands in for the Chartboost SDK's namespace. AdManager imports ChartboostSDK but calls none of
// it, so the namespace only has to exist.
namespace ChartboostSDK {
}
