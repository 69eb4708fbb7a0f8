// Stand-in for the commercial UI library Qios.DevSuite.Components, which no registry serves. The
// tool imports the namespace but calls nothing of it, so the namespace is declared empty here and
// this file is compiled into the tool.
namespace Qios.DevSuite.Components
{
}
