// BoostPopup, LinkFaceBookBoost and LinkTwitterBoost name this namespace; the types they use from it
// are not in the code, so it stays empty.
namespace VelriNex.UI { }
