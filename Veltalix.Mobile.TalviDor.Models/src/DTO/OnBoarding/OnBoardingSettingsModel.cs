/*
 * Holds an onboarding image and title, set once through the constructor and read-only afterwards.
 */
namespace Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding
{
    public class OnBoardingSettingsModel
    {
        public OnBoardingSettingsModel(string image,string title)
        {
            Image = image;
            Title = title;
        }

        public string Image { get; private set; }

        public string Title { get; private set; }
    }
}
