// Stands in for the Boomlagoon JSON library: src only names its namespace (using Boomlagoon.JSON), no member is called.
namespace Boomlagoon.JSON
{
	public class JSONObject
	{
	}
}
