// RobotConstructionScreen imports this namespace; nothing in it is used.
namespace TalnotorTestErrorProject
{
}
