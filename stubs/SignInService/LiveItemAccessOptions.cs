// Stand-in for a retired sign-in service (the Live Framework client), which can't be had here.
namespace Microsoft.LiveFX.Client
{
    public class LiveItemAccessOptions
    {
        private readonly bool autoLoadRelationships;

        public LiveItemAccessOptions(bool autoLoadRelationships)
        {
            this.autoLoadRelationships = autoLoadRelationships;
        }
    }
}
