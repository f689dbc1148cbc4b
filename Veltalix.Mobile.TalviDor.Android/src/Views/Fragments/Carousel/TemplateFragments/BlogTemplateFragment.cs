/*
 * Shows the home blog section: an optional background image chosen by resource name, a title, a
 * "see more" button and a hosted BlogCarouselFragment placed in its container. ChangeCarouselState
 * passes the loading state and items on to the carousel and shows the see-more button only when
 * loading is done and at least one item exists. The button starts hidden when the view is created.
 * The title and button texts are set on each resume.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Activities.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Base;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Carousel.TemplateFragments
{
    public class BlogTemplateFragment : FragmentBase
    {
        private CustomTextView _titleCustomTextView;

        public BlogTemplateFragment()
        {
            BlogCarouselFragment = new BlogCarouselFragment();
        }

        /// <summary>
        /// Must be set before OnCreateView to take effect; a null or blank name leaves the layout's
        /// own background.
        /// </summary>
        public string BackgroundImageName { get; internal set; }
        public BlogCarouselFragment BlogCarouselFragment { get; private set; }
        /// <summary>
        /// Null until OnCreateView runs, so ChangeCarouselState must not be called before then.
        /// </summary>
        public CustomButton SeeMoreCustomButton { get; private set; }

        public void ChangeCarouselState(bool isLoading, List<BlogItemViewModel> blogItemViewModels)
        {
            BlogCarouselFragment.ChangeState(isLoading, blogItemViewModels);

            // The list is not read while loading, because the OR stops at isLoading. For example,
            // not loading with 3 items shows the button; not loading with 0 items hides it.
            if (isLoading || blogItemViewModels.Count == 0)
            {
                SeeMoreCustomButton.Visibility = ViewStates.Gone;
            }
            else
            {
                SeeMoreCustomButton.Visibility = ViewStates.Visible;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_home_blog, container, false);

            var backgroundImageView = view.FindViewById<ImageView>(Resource.Id.blogBackground_imageView);
            _titleCustomTextView = view.FindViewById<CustomTextView>(Resource.Id.carouselFragmentTemplate_titleCustomTextView);
            SeeMoreCustomButton = view.FindViewById<CustomButton>(Resource.Id.seeMoreCustomButton);

            if (!string.IsNullOrWhiteSpace(BackgroundImageName))
            {
                UIHelper.SetImageFromResource(backgroundImageView, BackgroundImageName);
            }

            // Starts hidden until ChangeCarouselState reports items.
            SeeMoreCustomButton.Visibility = ViewStates.Gone;
            
            ((ActivityBase)Activity).AddFragment(Resource.Id.blogCarouselFragment_blog_fragment, BlogCarouselFragment);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Texts are set on every resume, so they follow the current localized strings.
            _titleCustomTextView.Text = Strings.Home_Blog_Title;
            SeeMoreCustomButton.Text = Strings.SeeMoreBlog_Key;
        }
    }
}
