/*
 * Contract for items shown with a heading, three subheadings and an image URI.
 */
namespace rCloud.Displayable
{
    public interface IDisplayable
    {
        string Heading { get; }
        string SubHeading1 { get; }
        string SubHeading2 { get; }
        string SubHeading3 { get; }

        string ImageUri { get; }
    }
}
