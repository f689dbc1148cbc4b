/*
 * Shows partners on a Google map, with a horizontal snapping carousel of the same items below it,
 * and keeps the markers, the carousel position and the view model's PartnerIdSelected in step. The
 * view model drives it through PropertyChanged: a new list syncs the markers and reloads the
 * carousel, a single item selects and centers that partner, and a location change moves the user
 * marker. User input flows the other way: a marker tap or a carousel snap changes
 * PartnerIdSelected, restyles the old and new markers and moves the camera. Camera moves reveal a
 * search-here button that asks the view model to reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Veltalix.Mobile.Framework.Android.Core;
using Veltalix.Mobile.Framework.Core;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Android.Enums;
using Veltalix.Mobile.TalviDor.Android.Extentions;
using Veltalix.Mobile.TalviDor.Android.Helpers;
using Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners.Base;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Adapters.Carousel;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.ItemDecorations;
using Veltalix.Mobile.TalviDor.Android.Views.Recyclers.Listeners;
using Veltalix.Mobile.TalviDor.Android.Views.UserControls;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.Enums;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.ViewModels.Helpers;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Carousel;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base.Geolocal;
using FFImageLoading.Svg.Platform;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using static Android.Gms.Maps.GoogleMap;
using ItemViewModelBase = Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Base.ItemViewModelBase;
using Location = Xamarin.Essentials.Location;
using PartnerViewModel = Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Partner.PartnerViewModel;
using Color = Android.Graphics.Color;

namespace Veltalix.Mobile.TalviDor.Android.Views.Fragments.Partners
{
	public class PartnersMapFragment : FilteredPartnersFragmentBase<PartnerViewModel>, IOnMapReadyCallback, ICancelableCallback
	{
		/// <summary>
		/// Zoom used for every centering in this class unless a caller passes another value.
		/// </summary>
		private const float DEFAULT_ZOOM = 17f;
		/// <summary>
		/// Markers currently on the map, keyed by OutletRef. Each marker's Tag holds the same key,
		/// so tap handlers can map a marker back to its item.
		/// </summary>
		private readonly Dictionary<string, Marker> _poiMarkers = new Dictionary<string, Marker>();
		/// <summary>
		/// Id selected before the current one. SelectMarkerOnMap redraws it unselected and then
		/// clears it, so callers set it before changing PartnerIdSelected.
		/// </summary>
		private string _previousIdMarker;
		private Animation _fadeInAnimation;
		private Animation _fadeOutAnimation;
		private AroundMeAdapter _aroundMeAdapter;
		private SupportMapFragment _mapFragment;
		private GoogleMap _map;
		private Marker _userMarker;
		private CustomButton _searchHereButton;
		private RecyclerView _partnerRecyclerView;
		private LinearLayoutManager _linearLayout;
		private MarginItemDecoration _marginItemDecoration;
		private SnapHelper _partnerLinearSnapHelper;
		private RecyclerScrollListener _scrollListener;

		/// <summary>
		/// Raised by OnMapReady. RequestCenterOnMap is its only handler and unhooks itself after
		/// running.
		/// </summary>
		private event EventHandler MapReadyEvent;

		public PartnersMapFragment()
		{
			// Keeps this fragment instance across configuration changes, so _mapFragment survives
			// and OnCreate does not build a second map.
			RetainInstance = true;
		}

		protected override bool CleanViewModel => false;

		#region Life cycle
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Only the first OnCreate of a retained instance creates the map. GetMapAsync later
			// calls OnMapReady on this fragment.
			if (_mapFragment == null)
			{
				//set up map fragment
				_mapFragment = SupportMapFragment.NewInstance();
				_mapFragment.GetMapAsync(this);
				using (var ft = ChildFragmentManager.BeginTransaction())
				{
					ft
						.Replace(Resource.Id.map_container, _mapFragment.JavaCast<Fragment>(), "map")
						.AddToBackStack(null)
						.CommitAllowingStateLoss();
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// PagerSnapHelper makes the carousel settle on one item. OnCarouselScrolled and
			// CarouselScrollToItem read the snapped view from it.
			_partnerLinearSnapHelper = new PagerSnapHelper();
			_marginItemDecoration = new MarginItemDecoration(0, -20, 0, -20, MarginDirection.Horizontal)
										{
											// Init with both because we can only set the margin after binding, so we avoid to ghost view for each items
											MarginOnLast = 40, MarginOnFirst = 40,
										};

			var view = inflater.Inflate(Resource.Layout.partners_map_fragment, container, false);
			_searchHereButton = view.FindViewById<CustomButton>(Resource.Id.searchHereButton);
			_partnerRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.aroundMeCarouselRecyclerView);
			_scrollListener = new RecyclerScrollListener();

			_linearLayout = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
			_aroundMeAdapter = new AroundMeAdapter();
			_partnerRecyclerView.SetAdapter(_aroundMeAdapter);
			_partnerRecyclerView.SetLayoutManager(_linearLayout);
			_partnerLinearSnapHelper.AttachToRecyclerView(_partnerRecyclerView);
			_partnerRecyclerView.AddItemDecoration(_marginItemDecoration);

			// These two animations are shared by FadeInView and FadeOutView for every view they
			// handle.
			_fadeInAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.fade_in);
			_fadeOutAnimation = AnimationUtils.LoadAnimation(Context, Resource.Animation.fade_out);

			return view;
		}

		public override async void OnResume()
		{
			base.OnResume();

			_mapFragment?.OnResume();
		}

		public override void OnPause()
		{
			base.OnPause();
			_mapFragment?.OnPause();
		}

		public override void OnLowMemory()
		{
			base.OnLowMemory();
			_mapFragment?.OnLowMemory();
		}

		/// <summary>
		/// Returns the camera location last stored by OnRegionChanged, or the first location fix
		/// stored by UpdateUserPosition.
		/// </summary>
		public Location GetCamera()
		{
			return ViewModel.CameraPosition;
		}

		/// <summary>
		/// After a load, a universe change removes all markers and hides the carousel. Resetting
		/// HasChangedUniverse makes this happen once per change. An existing selection is cleared
		/// before the carousel gets the current list.
		/// </summary>
		protected override void OnViewModelLoaded(object sender, EventArgs args)
		{
			base.OnViewModelLoaded(sender, args);
			if (ViewModel.HasChangedUniverse)
			{
				ClearMapMarkers();
				FadeOutView(_partnerRecyclerView);
				ViewModel.HasChangedUniverse = false;
			}

			if (ViewModel.DoesSelectedPartner)
			{
				DeselectMarkers();
				ViewModel.PartnerIdSelected = null;
			}

			CarouselReloadPartner(ViewModel.AroundMeItemViewModels);
		}

		/// <summary>
		/// MapReadyEvent is hooked so that the first ready map is centered on the user.
		/// AttachMapEvents does nothing while _map is null, which is why OnMapReady attaches the
		/// map events again.
		/// </summary>
		protected override void SubscribeToEvents()
		{
			base.SubscribeToEvents();
			MapReadyEvent += RequestCenterOnMap;
			AttachMapEvents();

			ViewModel.PropertyChanged += OnPropertyChanged;
			_searchHereButton.Click += OnSearchHereButtonClicked;

			_partnerRecyclerView.AddOnScrollListener(_scrollListener);
			_scrollListener.ScrollStateChanged += OnCarouselScrolled;
		}

		protected override void UnsubscribeFromEvents()
		{
			base.UnsubscribeFromEvents();
			// Drops any Messenger registrations held for this fragment.
			Messenger.Default.Unregister(this);
			DetachMapEvents();
			MapReadyEvent -= RequestCenterOnMap;
			ViewModel.PropertyChanged -= OnPropertyChanged;

			_searchHereButton.Click -= OnSearchHereButtonClicked;

			// ReleaseResources sets _scrollListener to null, so these calls guard against null.
			_partnerRecyclerView?.RemoveOnScrollListener(_scrollListener);
			if (_scrollListener != null)
			{
				_scrollListener.ScrollStateChanged -= OnCarouselScrolled;
			}
		}

		/// <summary>
		/// Disposes the carousel helpers and the map fragment, then nulls them. The adapter is kept
		/// until Dispose(true).
		/// </summary>
		protected override void ReleaseResources()
		{
			_partnerLinearSnapHelper?.Dispose();
			_partnerLinearSnapHelper = null;

			_marginItemDecoration?.Dispose();
			_marginItemDecoration = null;

			_linearLayout?.Dispose();
			_linearLayout = null;

			_mapFragment?.Dispose();
			_mapFragment = null;

			_scrollListener?.Dispose();
			_scrollListener = null;

			base.ReleaseResources();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_aroundMeAdapter?.Dispose();
				_aroundMeAdapter = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides the base handling, a view model error hides the search-here button.
		/// </summary>
		protected override void OnViewModelErrorRaised(object sender, ErrorRaisedEventArgs args)
		{
			base.OnViewModelErrorRaised(sender, args);
			FadeOutView(_searchHereButton);
		}
		#endregion

		#region Interfaces Map implementation
		public void OnMapReady(GoogleMap googleMap)
		{
			// Stores the map and fails fast on null, because every map helper here returns early
			// while _map is null.
			_map = googleMap ?? throw new ArgumentNullException(nameof(googleMap));

			// Implementation du stripout
			MapReadyEvent?.Invoke(this, EventArgs.Empty);
			// Ensures that later ready callbacks never re-center on the user, even if the handler
			// had not been hooked.
			MapReadyEvent -= RequestCenterOnMap;

			// Map events are attached here because SubscribeToEvents may have run before _map
			// existed.
			AttachMapEvents();
			// Draws the partners the view model already holds, as when a load ended before the map
			// was ready.
			AddOrRemoveMarkersOnMap(ViewModel.AroundMeItemViewModels);
			CarouselReloadPartner(ViewModel.AroundMeItemViewModels);
		}

		/// <summary>
		/// Camera animation callbacks for CenterMapOnPosition. Nothing is done when an animation
		/// ends or is cancelled.
		/// </summary>
		public void OnFinish()
		{
		}

		public void OnCancel()
		{
		}
		#endregion

		#region Map event

		private void AttachMapEvents()
		{
			if (_map != null)
			{
				_map.CameraChange += OnRegionChanged;
				_map.MarkerClick += OnMapPinSelected;
				_map.MapClick += OnMapClick;
			}
		}

		private void DetachMapEvents()
		{
			if (_map != null)
			{
				_map.MarkerClick -= OnMapPinSelected;
				_map.CameraChange -= OnRegionChanged;
				_map.MapClick -= OnMapClick;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// nameof yields only "Current", so this case runs for any notification named
				// Current that the view model raises.
				case nameof(ViewModel.Location.Current):
					UpdateUserPosition();
					break;
				// A new list hides the carousel but keeps the selection. It then diffs the markers
				// against the list and reloads the carousel.
				case nameof(ViewModel.AroundMeItemViewModels):
					SimplifyTheView(deselectMarkers: false);
					AddOrRemoveMarkersOnMap(ViewModel.AroundMeItemViewModels);
					CarouselReloadPartner(ViewModel.AroundMeItemViewModels);
					break;
				// A single partner item is handled only when both it and PartnerIdSelected are
				// non-null.
				case nameof(ViewModel.AroundMeItemViewModel):
					if (ViewModel.AroundMeItemViewModel == null || ViewModel.PartnerIdSelected == null) break;

					// If there aren't any marker previously loaded
					if (!_poiMarkers.TryGetValue(ViewModel.PartnerIdSelected).Item1)
					{
						// When no marker is stored under the id, only this item is drawn and the
						// carousel shows it alone. Otherwise all markers are rebuilt from the full
						// list. The first item of the returned tuple tells whether a marker
						// exists.
						var selectedItem = new List<AroundMeItemViewModel> { ViewModel.AroundMeItemViewModel };
						AddOrRemoveMarkersOnMap(selectedItem);
						CarouselReloadPartner(selectedItem);
					}
					else
					{
						ClearMapMarkers();
						AddOrRemoveMarkersOnMap(ViewModel.AroundMeItemViewModels);
						CarouselReloadPartner(ViewModel.AroundMeItemViewModels);
					}

					// Highlights the marker, scrolls the carousel to it, centers the map on the
					// item at DEFAULT_ZOOM and shows the carousel.
					SelectMarkerOnMap(ViewModel.PartnerIdSelected);
					CarouselScrollToItem(ViewModel.PartnerIdSelected);
					CenterMapOnPosition(new LatLng(ViewModel.AroundMeItemViewModel.Location.Latitude, ViewModel.AroundMeItemViewModel.Location.Longitude), DEFAULT_ZOOM, false);
					FadeInView(_partnerRecyclerView);
					break;
			}
		}

		/// <summary>
		/// Falls back to the InAppConfig default coordinates when location is neither active nor
		/// authorized, or when there is no fix. For example, location that is active but
		/// unauthorized, with a fix, still uses the fix.
		/// </summary>
		private void UpdateUserPosition()
		{
			if ((!ViewModel.Location.IsActive && !ViewModel.Location.IsAuthorized) || ViewModel.Location.Current == null)
			{
				var lat = LocationHelper.ExtractLatFromLatLongString(InAppConfig.DefaultLatLng);
				var lng = LocationHelper.ExtractLongFromLatLongString(InAppConfig.DefaultLatLng);
				CenterMapOnPosition(new LatLng(lat, lng), DEFAULT_ZOOM, true);
				return;
			}

			if (ViewModel.Location.Current != null)
			{
				// Creates or moves the user marker, then centers on it. FirstLocationLoad makes
				// the first fix also be copied into CameraPosition, once.
				AddOrReplaceUserPositionMarker(ViewModel.Location.Current);
				ViewModel.ReplacePinUser = false;

				CenterMapOnPosition(new LatLng(ViewModel.Location.Current.Latitude, ViewModel.Location.Current.Longitude), DEFAULT_ZOOM, true);

				if (ViewModel.FirstLocationLoad)
				{
					ViewModel.CameraPosition = ViewModel.Location.Current;
					ViewModel.FirstLocationLoad = false;
				}
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
		}

		/// <summary>
		/// Ignored while the view model is loading. Otherwise the reload runs without being
		/// awaited, errors go to ErrorHandler, and the button shows the loading text.
		/// </summary>
		private void OnSearchHereButtonClicked(object sender, EventArgs e)
		{
			if (ViewModel.IsLoading == false)
			{
				TaskUtilities.FireAndForgetSafeAsync(ViewModel.MapStateChangedAsyncCommand.ExecuteAsync(MapState.ReloadMarkers), ErrorHandler);
				_searchHereButton.Text = Strings.LoadingIn;
			}
		}

		/// <summary>
		/// Each camera move records the new position. While no partner is selected, it also shows
		/// the search-here button with the loading or search text, depending on IsLoading.
		/// </summary>
		private void OnRegionChanged(object sender, CameraChangeEventArgs e)
		{
			if (!ViewModel.DoesSelectedPartner)
			{
				_searchHereButton.Text = ViewModel.IsLoading ? Strings.LoadingIn : Strings.KeyButtonSearchHere;
				FadeInView(_searchHereButton);
			}
			ViewModel.CameraPosition = e.Position.ToLocation(1);
		}

		/// <summary>
		/// Taps are ignored while the carousel is smooth scrolling, because OnCarouselScrolled
		/// selects whatever item the carousel snaps to.
		/// </summary>
		private void OnMapPinSelected(object sender, MarkerClickEventArgs e)
		{
			if (_linearLayout.IsSmoothScrolling) return;

			// Click on the same marker is going to close the carousel
			if (ViewModel.PartnerIdSelected == e.Marker.Tag?.ToString())
			{
				// The user marker has no Tag, so tapping it while nothing is selected also
				// collapses the view here.
				SimplifyTheView();
				return;
			}

			// The old id is saved before it is overwritten, so SelectMarkerOnMap can redraw that
			// marker unselected.
			_previousIdMarker = ViewModel.PartnerIdSelected;
			ViewModel.PartnerIdSelected = e.Marker.Tag?.ToString();

			if (!ViewModel.DoesSelectedPartner) return;

			CarouselScrollToItem(ViewModel.PartnerIdSelected);
			// The first item of the tuple says whether a marker is stored under the id; the second
			// is that marker.
			var selectedMarker = _poiMarkers.TryGetValue(ViewModel.PartnerIdSelected);
			if (selectedMarker.Item1)
			{
				CenterMapOnPosition(selectedMarker.Item2.Position);
				SelectMarkerOnMap(ViewModel.PartnerIdSelected);
			}
			
			// A selection swaps the search-here button for the carousel.
			FadeOutView(_searchHereButton);
			FadeInView(_partnerRecyclerView);
		}

		private void OnMapClick(object sender, MapClickEventArgs e)
		{
			SimplifyTheView();
		}

		/// <summary>
		/// When the carousel settles, the snapped item becomes the selection. Its adapter position
		/// is used as an index into AroundMeItemViewModels.
		/// </summary>
		private void OnCarouselScrolled(object sender, int e)
		{
			var centeredItem = _partnerLinearSnapHelper.FindSnapView(_linearLayout);
			int centeredItemPos = _partnerRecyclerView.GetChildAdapterPosition(centeredItem);

			// -1 means the snapped view has no adapter position.
			if (centeredItemPos != -1)
			{
				if (ViewModel.AroundMeItemViewModels.Count <= centeredItemPos) return;
				// If the selected partner came from a single item that is not in the list, the
				// carousel holds only that item, so its index would point at the wrong list entry.
				if (ViewModel.PartnerIdSelected != null && !ViewModel.AroundMeItemViewModels.Any(x => x.OutletRef == ViewModel.PartnerIdSelected)) return;
				var clickedItem = ViewModel.AroundMeItemViewModels[centeredItemPos];
				if (clickedItem == null)
					return;

				// If scroll to position of the same marker we're not going to distract it's going to avoid a little glitch when the user scrolls fast
				if (ViewModel.PartnerIdSelected == clickedItem.OutletRef)
					return;

				_previousIdMarker = ViewModel.PartnerIdSelected;
				ViewModel.PartnerIdSelected = clickedItem.OutletRef;

				SelectMarkerOnMap(ViewModel.PartnerIdSelected);
				var selectedMarker = _poiMarkers.TryGetValue(ViewModel.PartnerIdSelected);
				if (selectedMarker.Item1)
				{
					CenterMapOnPosition(selectedMarker.Item2.Position);
				}
			}
		}

		/// <summary>
		/// Posts the move to the main thread and animates over 1000 ms to the target and zoom,
		/// keeping the map's current tilt and bearing. This fragment receives OnFinish or OnCancel.
		/// A null position throws even while the map is not ready.
		/// </summary>
		private void CenterMapOnPosition(LatLng position, float zoom = DEFAULT_ZOOM, bool animated = true)
		{
			if (position == null)
				throw new ArgumentNullException(nameof(position));

			if (_map == null) return;
			MainThread.BeginInvokeOnMainThread(() =>
			{
				var cameraPositionBuilder = CameraPosition.InvokeBuilder();

				cameraPositionBuilder.Target(position);
				cameraPositionBuilder.Zoom(zoom);
				cameraPositionBuilder.Tilt(_map.CameraPosition.Tilt);
				cameraPositionBuilder.Bearing(_map.CameraPosition.Bearing);

				_map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPositionBuilder.Build()), 1000, this);
			});
		}

		/// <summary>
		/// Centers on the user or on the default position when the map becomes ready, then unhooks
		/// itself.
		/// </summary>
		private void RequestCenterOnMap(object sender, EventArgs args)
		{
			UpdateUserPosition();
			MapReadyEvent -= RequestCenterOnMap;
		}

		/// <summary>
		/// Creates the user marker on first use and only moves it afterwards, so this class adds at
		/// most one. The work is posted to the main thread.
		/// </summary>
		private void AddOrReplaceUserPositionMarker(Location location)
		{
			if (_map == null || location == null) return;

			MainThread.BeginInvokeOnMainThread(() =>
			{
				if (_userMarker == null)
				{
					var markerOptions = new MarkerOptions()
										.SetPosition(new LatLng(location.Latitude, location.Longitude))
										.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_user_map))
										.SetTitle("Vous êtes ici")
										.Anchor(0.5f, 0.5f);

					_userMarker = _map.AddMarker(markerOptions);
				}
				else
				{
					_userMarker.Position = new LatLng(location.Latitude, location.Longitude);
				}
			});
		}

		/// <summary>
		/// Diffs the markers against the given items by OutletRef. For example, with markers for A
		/// and B and items A and C, B is removed, A is kept and C is added. Items that share an
		/// OutletRef get one marker.
		/// </summary>
		private void AddOrRemoveMarkersOnMap(IEnumerable<AroundMeItemViewModel> aroundMeItemViewModels)
		{
			if (_map == null) return;

			// Get the markers currently not used
			var keysToDelete = _poiMarkers.Where(kv => aroundMeItemViewModels.Any(p => p.OutletRef == kv.Key) == false).ToList();

			// keysToDelete is materialized with ToList, so removing entries from _poiMarkers does
			// not change the sequence being iterated.
			if (keysToDelete.Any())
			{
				ClearMapMarkers(keysToDelete);
			}

			var alreadyMarkedItems = aroundMeItemViewModels.Where(p => _poiMarkers.Keys.Contains(p.OutletRef));
			var markersToAdd = new Dictionary<string, MarkerOptions>();

			// Update new Markers
			foreach (var aroundMeItemViewModel in aroundMeItemViewModels.Except(alreadyMarkedItems))
			{
				if (!markersToAdd.ContainsKey(aroundMeItemViewModel.OutletRef))
				{
					markersToAdd.Add(aroundMeItemViewModel.OutletRef, CreateMarkerOption(aroundMeItemViewModel));
				}
			}

			// Add only new Markers
			foreach (var markAdd in markersToAdd)
			{
				// Each new marker is tagged with its OutletRef, so tap handlers can map it back to
				// an item.
				var markerAdded = _map.AddMarker(markAdd.Value);
				markerAdded.Tag = markAdd.Key;

				if (!_poiMarkers.ContainsKey(markAdd.Key))
				{
					_poiMarkers.Add(markAdd.Key, markerAdded);
				}
			}
		}

		/// <summary>
		/// With no argument, every marker is removed from the map and the dictionary is cleared.
		/// Otherwise only the given entries are removed from both.
		/// </summary>
		private void ClearMapMarkers(List<KeyValuePair<string, Marker>> markersToDelete = null)
		{
			if (markersToDelete == null)
			{
				foreach (var poiMarker in _poiMarkers)
				{
					poiMarker.Value.Remove();
				}

				_poiMarkers.Clear();
			}
			else
			{
				markersToDelete.ForEach(poi =>
				{
					_poiMarkers.Remove(poi.Key);
					poi.Value.Remove();
				});
			}
		}

		/// <summary>
		/// Redraws the previous marker plain and clears _previousIdMarker, then redraws pinId
		/// highlighted. Nothing happens for a blank id, or when there is neither a list nor a
		/// single item.
		/// </summary>
		private void SelectMarkerOnMap(string pinId)
		{
			if (pinId.IsNullOrWhiteSpace())
				return;

			if (!ViewModel.AroundMeItemViewModels.Any() && ViewModel.AroundMeItemViewModel == null)
				return;

			if (!string.IsNullOrWhiteSpace(_previousIdMarker))
			{
				RedrawMarker(false, _previousIdMarker);
				_previousIdMarker = null;
			}

			RedrawMarker(true, pinId);
		}

		/// <summary>
		/// Redraws the selected marker plain and clears both the selected and the previous id.
		/// </summary>
		private void DeselectMarkers()
		{
			if (string.IsNullOrWhiteSpace(ViewModel.PartnerIdSelected))
				return;

			RedrawMarker(false, ViewModel.PartnerIdSelected);
			_previousIdMarker = null;
			ViewModel.PartnerIdSelected = null;
		}

		/// <summary>
		/// Replaces the marker for poiId with a new one in the selected or plain style. The item is
		/// looked up in the list, falling back to the single AroundMeItemViewModel only when poiId
		/// is the current selection.
		/// </summary>
		private void RedrawMarker(bool selected, string poiId)
		{
			if (_map == null)
				return;

			if (string.IsNullOrEmpty(poiId))
				throw new ArgumentException("poiId is empty. Cannot retrieve associated ViewModel", nameof(poiId));

			var aroundMeItemViewModel = ViewModel.AroundMeItemViewModels.FirstOrDefault(ivm => ivm.OutletRef == poiId);

			if (aroundMeItemViewModel == null && ViewModel.PartnerIdSelected == poiId)
			{
				aroundMeItemViewModel = ViewModel.AroundMeItemViewModel;
			}

			// The old marker is removed before the item check, so an id whose item is gone ends up
			// with no marker.
			_poiMarkers.GetValueOrDefault(poiId)?.Remove();
			_poiMarkers.Remove(poiId);

			// Can occur if the item has been removed on the list, Refresh is triggered and the user is clicking on the same pin
			if (aroundMeItemViewModel == null) return;

			var markerOption = CreateMarkerOption(aroundMeItemViewModel, selected);

			if (markerOption != null)
			{
				var marker = _map?.AddMarker(markerOption);
				marker.Tag = poiId;
				_poiMarkers[poiId] = marker;
			}
		}

		/// <summary>
		/// Builds the icon by inflating a picto layout, styling it and rendering its container to a
		/// bitmap. A selected marker gets the full orange border and a white logo tint; others get
		/// the half border and dark blue.
		/// </summary>
		private MarkerOptions CreateMarkerOption(AroundMeItemViewModel aroundMeItemViewModel, bool isSelected = false)
		{
			if (aroundMeItemViewModel == null)
				throw new ArgumentNullException(nameof(aroundMeItemViewModel));

			using (var partnerItem = Activity.LayoutInflater.Inflate(Resource.Layout.partner_voucher_picto, null))
			{
				var partnerMarkerOption = new MarkerOptions();
				var listingPartnerPin =
					partnerItem.FindViewById<LinearLayout>(Resource.Id.mapPartnerLabeledVoucherListingPartnerPin);

				listingPartnerPin.SetBackgroundResource(Resource.Mipmap.map_balloon);
				partnerItem.FindViewById<FrameLayout>(Resource.Id.mapPartnerLabeledVoucherPictoContainer)
					.SetBackgroundResource(isSelected
											  ? Resource.Drawable.border_radius_orange
											  : Resource.Drawable.border_radius_orange_half);

				var partnerLogo = partnerItem.FindViewById<ImageView>(Resource.Id.mapPartnerLabeledVoucherPartnerLogo);

				// The icon name is CategoryImage with dots turned into underscores, then
				// upper-cased; for example "shop.svg" becomes "SHOP_SVG". An empty CategoryImage
				// uses this fallback name.
				var category = "category_notfound_ico";
				if (!string.IsNullOrEmpty(aroundMeItemViewModel.CategoryImage))
				{
					category = aroundMeItemViewModel.CategoryImage.Replace(".", "_").ToUpper();
				}

				Context.SetImageFromUrl(partnerLogo, category, true, new SvgDataResolver(64, 0, true));

				if (isSelected)
				{
					partnerLogo.SetColorFilter(Color.White);
				}
				else
				{
					partnerLogo.SetColorFilter(Color.DarkBlue);
				}

				var viewToPic = partnerItem.FindViewById<RelativeLayout>(Resource.Id.mapPartnerLabeledVoucherContainer);

				partnerMarkerOption
					.SetIcon(BitmapDescriptorFactory.FromBitmap(viewToPic?.GetBitmapFromLayout()?.Bitmap))
					.SetTitle(aroundMeItemViewModel.Title);
				using (var p = aroundMeItemViewModel.Location.ToNative())
					partnerMarkerOption.SetPosition(p);
				return partnerMarkerOption;
			}
		}
		#endregion

		#region carousel

		/// <summary>
		/// Replaces the carousel items on the main thread, passing clear: true to the adapter.
		/// </summary>
		private void CarouselReloadPartner(IEnumerable<AroundMeItemViewModel> aroundMeItemViewModels)
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				_aroundMeAdapter.UpdateItems(aroundMeItemViewModels, clear: true);
			});
		}

		/// <summary>
		/// Scrolls the carousel to the item whose OutletRef is pinId, unless it is already snapped
		/// on that item.
		/// </summary>
		private void CarouselScrollToItem(string pinId)
		{
			if (string.IsNullOrWhiteSpace(pinId))
				return;

			if (!ViewModel.AroundMeItemViewModels.Any())
				return;

			// Get the selected item
			var currentItem = _partnerLinearSnapHelper.FindSnapView(_linearLayout);
			var currentItemPosition = _partnerRecyclerView.GetChildAdapterPosition(currentItem);

			var selectedPosition = ViewModel.AroundMeItemViewModels.FindIndex(x => x.OutletRef == pinId);
			var itemCount = _aroundMeAdapter.ItemCount;

			// Returns when the adapter is empty or holds fewer items than the list index, as when
			// it shows a single item.
			if (itemCount <= 0 || selectedPosition >= itemCount) return;

			// We don't scroll it we do this because if the user scrolls to fast it will not stop scrolling
			if (currentItemPosition == selectedPosition) return;

			if (ViewModel.AroundMeItemViewModels.Count > selectedPosition)
			{
				// scrollTo doesn't work good enough with 2 shifts.
				_linearLayout.ScrollToPositionWithOffset(selectedPosition, 85);
			}
		}
		#endregion

		/// <summary>
		/// Collapses the selection UI: it always hides the carousel and, by default, also hides the
		/// search-here button and clears the selected marker.
		/// </summary>
		private void SimplifyTheView(bool hideButton = true, bool deselectMarkers = true)
		{
			if (hideButton)
			{
				FadeOutView(_searchHereButton);
			}

			FadeOutView(_partnerRecyclerView);
			if(deselectMarkers)
				DeselectMarkers();
		}

		/// <summary>
		/// Only a Gone view is faded in, so a view that is already Visible or is Invisible is left
		/// alone and the animation is not restarted.
		/// </summary>
		private void FadeInView(View view)
		{
			if (view.Visibility != ViewStates.Gone) return;
			view.Visibility = ViewStates.Visible;
			view.StartAnimation(_fadeInAnimation);
		}

		/// <summary>
		/// Only a Visible view is faded out. The fade starts before the view is set to Gone.
		/// </summary>
		private void FadeOutView(View view)
		{
			if (view.Visibility != ViewStates.Visible) return;
			view.StartAnimation(_fadeOutAnimation);
			view.Visibility = ViewStates.Gone;
		}
	}
}
