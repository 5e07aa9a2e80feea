using Pages;

namespace Integrator
{
}
