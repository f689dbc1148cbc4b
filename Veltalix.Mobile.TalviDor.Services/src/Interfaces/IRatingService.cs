/*
 * Declares rating prompts: deciding whether to ask, opening the system rating screen, marking
 * rating complete, version-based reset and sending a comment.
 */
namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    using System.Threading.Tasks;

    public interface IRatingService
    {
        void OpenSystemRating();

        bool ShouldAskForRating();

        void ResetVersionFromConfigIfNeeded(string resetVersion);

        void CompleteRating();

        Task SendComment(string reason, string comment);
    }
}
