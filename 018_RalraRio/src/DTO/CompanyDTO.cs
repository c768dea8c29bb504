using RalraRio.Enums;

namespace RalraRio.DTO
{
}
