// Stand-in for Vectrosity (vector line drawing): MainMenu imports the namespace but uses nothing from it.
namespace Vectrosity
{
    public class VectorLine { }
}
