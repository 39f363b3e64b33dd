// Namespaces of the server code line that some files import and take nothing from.
namespace NetworkCommon
{
}

namespace PacketDefine
{
}

namespace Cryptography
{
}
