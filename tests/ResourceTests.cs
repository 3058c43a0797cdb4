/*
 * Checks that the language pack serves the same messages by name through Mainfrm.localResource and
 * through its typed properties, and that an image resource loads.
 */
using System.Drawing;
using IEXplorer.Properties;
using Xunit;

namespace IEXplorer.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void MessagesAndImagesAreServed()
        {
            Assert.Equal("The web browser cannot be started.", Mainfrm.localResource.GetString("E0022"));
            Assert.Equal("Started daemonload tool", MessageLanguagePack.MessageLanguagePack.C0001);
            Assert.Contains("'{0}'", MessageLanguagePack.MessageLanguagePack.I0002);
            Bitmap image = Resources.Image15;
            Assert.NotNull(image);
        }
    }
}
