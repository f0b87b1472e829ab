/*
 * A WPF panel that lists the user's Revit design documents from the integration service and lets
 * the user sort, filter, delete and import them. The constructor builds the sort choices, fetches
 * the list and subscribes to push notifications, each of which adds or updates a design and
 * re-sorts. Every sort copies the bound collection, orders it, and binds a fresh
 * ObservableCollection, reattaching the name filter to that collection's default view. Import
 * downloads the chosen document, decodes its Base64 content into text, stores it in
 * SelectedDocument and raises Notify. A 401 from any fetch shows a message and raises
 * AccessTokenExpired.
 */
using Newtonsoft.Json;
using Plugins.Common;
using Plugins.Common.Enums;
using Plugins.Common.Events;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models;
using Plugins.Common.ViewModels;
using Plugins.Controls.Enums;
using Plugins.Controls.Helpers;
using Plugins.Controls.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plugins.Controls.Controls
{
    public partial class AvailableDesignsControl : UserControl
    {
        #region Public properties
        /// <summary>
        /// Dispatcher.Invoke needs a concrete delegate type, so this signature wraps
        /// OnProfisEngineerFileEvent when notifications are marshalled to the UI thread.
        /// </summary>
        public delegate void NewProfisEngineerFileChange(object sender, NewDocumentModelEventArgs documentEvent);

        /// <summary>
        /// Each header and label property looks its string up again on every read, so it follows
        /// the localization service rather than caching a value.
        /// </summary>
        public string DesignNameHeader => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Design.Title");
        public string DateModifiedHeader => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Design.Date.LastModification");
        public string DateCreateHeader => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Design.Date.Creation");
        public string ImportButtonText => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Button.AddBaseplate.Text");
        public string RefreshButtonText => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Button.Refresh.Text");
        public string SortByComboboxHeader => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Combobox.SortBy.Header");
        public string SortByComboboxTooltip => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Combobox.SortBy.ToolTip");
        public string FilterDesignNamePlaceholder => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.FilterDesignName.Placeholder");
        public string ImportToolTip => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Tooltip.AddBaseplate.Tooltip");

        public event EventHandler Notify;

        public event EventHandler AccessTokenExpired;

        public DocumentModel SelectedDocumentModel { get; set; }

        #endregion Public properties

        #region Private properties

        /// <summary>
        /// These two collections back the sort-criterion and sort-direction selectors, and their
        /// order sets the defaults that PrepareUI picks by position.
        /// </summary>
        private ObservableCollection<SortingCriteria> _sortingCriterias;
        private ObservableCollection<SortingDirection> _sortingDirections;
        private INotificationService NotificationService { get; set; }
        private IHttpProviderService HttpProviderService { get; set; }
        private ILocalizationService LocalizationService { get; set; }
        private IAuthenticationService AuthenticationService { get; set; }

        #endregion Private properties

        #region Constructor

        public AvailableDesignsControl(INotificationService notificationService, IHttpProviderService httpProviderService, IAuthenticationService authenticationService, ILocalizationService localizationService)
        {
            // The services are assigned before PrepareUI because PrepareUI reads
            // LocalizationService to build the localized sort labels.
            InitializeComponent();
            NotificationService = notificationService;
            HttpProviderService = httpProviderService;
            AuthenticationService = authenticationService;
            LocalizationService = localizationService;

            PrepareUI();
            // Fetching the list and subscribing to notifications both start here. tbUserName reads
            // AuthenticationService.Data at once, so authentication data must already be present
            // when the control is built.
            var task1 = PopulateAvailableDesigns();
            var task2 = SubscribeToNotifications();
            var userNameText = LocalizationService.GetLocalizedString("Elteza.Plugins.Revit.Label.Username");
            tbUserName.Text = userNameText + ": " + AuthenticationService.Data.Username;
            Task.WhenAll(new List<Task>() { task1, task2 }.ToArray());
        }

        #endregion Constructor

        #region Private methods

        /// <summary>
        /// Runs on the UI thread via the Dispatcher. It reads whichever collection is currently
        /// bound, because SortDesigns replaces ItemsSource on every sort.
        /// </summary>
        private void OnProfisEngineerFileEvent(object sender, NewDocumentModelEventArgs e)
        {
            // Signal file model has been updated
            var allAvailableDesigns = DocumentModels.ItemsSource as ObservableCollection<DocumentModel>;

            var newDesign = e.Document;
            // Designs are matched by DocumentId. A known id updates the existing entry, and an
            // unknown id is appended.
            var existingDesign = allAvailableDesigns.FirstOrDefault(x => x.DocumentId == newDesign.DocumentId);

            if (existingDesign == null)
            {
                allAvailableDesigns.Add(e.Document);
                DocumentModels.ItemsSource = allAvailableDesigns;
            }
            else
            {
                var index = allAvailableDesigns.IndexOf(existingDesign);
                // For an existing design only DateModified is copied. Name and creation date keep
                // their current values.
                existingDesign.DateModified = newDesign.DateModified;

                // Assigning the same object back through the indexer makes ObservableCollection
                // raise a Replace change, so bound views see the updated date.
                allAvailableDesigns[index] = existingDesign;
            }

            DocumentModels.ItemsSource = allAvailableDesigns;
            // The re-sort places a new or updated design where the current criterion puts it. With
            // the default "date modified, descending", a just-updated design moves to the top.
            SortDesigns();
            DisplayNewFileNotification();
        }

        /// <summary>
        /// Clicks NewDesignNotificationDisplayButton through its automation peer, running whatever
        /// action the button has as if the user clicked it, and then flashes the host window. Each
        /// step swallows its own exceptions, so a failure in one still lets the other run and never
        /// breaks the list update.
        /// </summary>
        private void DisplayNewFileNotification()
        {
            try
            {
                var invokeProvider = new ButtonAutomationPeer(NewDesignNotificationDisplayButton).GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                invokeProvider.Invoke();
            }
            catch { }

            try
            {
                FlashWindowHelper.FlashApplicationWindow(Window.GetWindow(this));
            }
            catch { }
        }

        private void PrepareUI()
        {
            // An empty collection is bound first so SortDesigns and the notification handler have
            // an ObservableCollection to cast and copy before the first fetch completes.
            DocumentModels.ItemsSource = new ObservableCollection<DocumentModel>();

            _sortingCriterias = new ObservableCollection<SortingCriteria>
            {
                new SortingCriteria(SortingCriteriaType.ByTitle, LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Combobox.SortBy.Title")),
                new SortingCriteria(SortingCriteriaType.ByDateModified, LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Combobox.SortBy.DateModified")),
                new SortingCriteria(SortingCriteriaType.ByDateCreated, LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.Combobox.SortBy.DateCreated"))
            };

            _sortingDirections = new ObservableCollection<SortingDirection>
            {
                new SortingDirection(SortingDirectionType.Descending, "SortDescending", LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.SortButton.Descending.Tooltip")),
                new SortingDirection(SortingDirectionType.Ascending, "SortAscending", LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.SortButton.Ascending.Tooltip"))
            };

            UISortingCriteria.ItemsSource = _sortingCriterias;
            UISortingDirection.ItemsSource = _sortingDirections;

            // Index 1 is ByDateModified and the first direction is Descending, so the list opens
            // with the most recently modified designs first.
            UISortingCriteria.SelectedItem = _sortingCriterias?.ElementAtOrDefault(1);
            UISortingDirection.SelectedItem = _sortingDirections?.FirstOrDefault();
        }

        /// <summary>
        /// A connection is opened only from the Closed state. If the service is still not Connected
        /// afterwards, the method returns without subscribing, and the list then changes only on
        /// refresh, delete or import.
        /// </summary>
        private async Task SubscribeToNotifications()
        {
            if (NotificationService.State == NotificationConnectionState.Closed)
            {
                await NotificationService.InitializeConnection();
            }

            if (NotificationService.State != NotificationConnectionState.Connected)
            {
                return;
            }

            NotificationService.NewProfisEngineerFileEvent +=
                (thread, threadEvent) =>
                {
                    // Notification events can arrive off the UI thread, so the handler is
                    // marshalled through the Dispatcher before it touches the bound collection.
                    Dispatcher?.Invoke(new NewProfisEngineerFileChange(OnProfisEngineerFileEvent), this, threadEvent);
                };
        }

        /// <summary>
        /// A null result, from a 401 or unreadable JSON, leaves the current list and sort
        /// unchanged.
        /// </summary>
        private async Task PopulateAvailableDesigns()
        {
            var allAvailableDesigns = await GetAvailableDesignsAsync();
            if (allAvailableDesigns != null)
            {
                BindDocumentModels(allAvailableDesigns);
                SortDesigns();
            }
        }

        /// <summary>
        /// The filter belongs to the default view of one specific collection. Because every sort
        /// binds a new collection, the filter has to be reattached each time or name filtering
        /// would stop working after a sort.
        /// </summary>
        private void BindDocumentModels(ObservableCollection<DocumentModel> documentModels)
        {
            DocumentModels.ItemsSource = documentModels;
            var view = System.Windows.Data.CollectionViewSource.GetDefaultView(DocumentModels.ItemsSource);
            view.Filter = DesignNameFilter;
        }

        private async Task<ObservableCollection<DocumentModel>> GetAvailableDesignsAsync()
        {
            // On a 401 response this returns null and the current list is left as it is. Any other
            // response is deserialized from UTF-8 JSON; a body that is not such JSON also returns
            // null.
            string requestUri = $"{ApplicationSettings.IntegrationServiceServerUrl}api/document/{DocumentIntegrationType.Revit}/listDocuments/false";
            var response = await HttpProviderService.GetAsync(requestUri);

            if (IsUnauthorizedResponse(response))
            {
                HandleExpiredAccessToken();
                return null;
            }

            var serviceResponse = await response.Content.ReadAsByteArrayAsync();
            try
            {
                return JsonConvert.DeserializeObject<ObservableCollection<DocumentModel>>(Encoding.UTF8.GetString(serviceResponse));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Only the first newly selected item is used. The import button is enabled only while a
        /// DocumentModel is selected, so GetDocumentById can rely on SelectedDocumentModel being
        /// set.
        /// </summary>
        private void OnDocumentSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            DocumentModel selectedDocument = null;
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                selectedDocument = e.AddedItems[0] as DocumentModel;
            }

            SelectedDocumentModel = selectedDocument;

            if (SelectedDocumentModel == null)
            {
                ImportDesignButton.IsEnabled = false;
                return;
            }

            ImportDesignButton.IsEnabled = true;
        }

        private void SortingCriteriaSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // When the criterion selection is cleared, the first criterion (ByTitle) is selected
            // again. That assignment raises this handler once more, so SortDesigns runs twice in
            // that case.
            if (e.AddedItems == null || e.AddedItems.Count == 0)
            {
                UISortingCriteria.SelectedItem = _sortingCriterias?[0];
            }

            SortDesigns();
        }

        private void SortingDirectionSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // If the only selected direction is deselected with nothing new chosen, the removed
            // item is selected again, so a direction always stays selected.
            if (e.AddedItems.Count == 0 && e.RemovedItems.Count == 1)
            {
                UISortingDirection.SelectedItem = e.RemovedItems[0];
            }

            SortDesigns();
        }

        /// <summary>
        /// These two mouse handlers select the matching direction by type rather than by position
        /// and re-sort immediately.
        /// </summary>
        private void SortDescendingClick(object sender, MouseButtonEventArgs e)
        {
            UISortingDirection.SelectedItem = _sortingDirections?.FirstOrDefault(x => x.Type == SortingDirectionType.Descending);
            SortDesigns();
        }

        private void SortAscendingClick(object sender, MouseButtonEventArgs e)
        {
            UISortingDirection.SelectedItem = _sortingDirections?.FirstOrDefault(x => x.Type == SortingDirectionType.Ascending);
            SortDesigns();
        }

        /// <summary>
        /// An empty filter text shows every design. Otherwise the match is a case-insensitive
        /// substring search, so "base" matches "Baseplate A".
        /// </summary>
        private bool DesignNameFilter(object item)
        {
            if (string.IsNullOrEmpty(tbDesignName.Text))
            {
                return true;
            }

            return (item as DocumentModel).DocumentName.IndexOf(tbDesignName.Text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private void tbDesignName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Refresh re-runs DesignNameFilter over the view of the currently bound collection.
            System.Windows.Data.CollectionViewSource.GetDefaultView(DocumentModels.ItemsSource).Refresh();
        }

        private void SortDesigns()
        {
            // Sorting is skipped when no criterion or direction is selected, which can happen
            // while the selectors are still being set up.
            var currentSortingCriteria = UISortingCriteria.SelectedItem as SortingCriteria;

            if (currentSortingCriteria == null)
            {
                return;
            }

            var currentSortingDirection = UISortingDirection.SelectedItem as SortingDirection;

            if (currentSortingDirection == null)
            {
                return;
            }

            IOrderedEnumerable<DocumentModel> sortedList = null;
            // The items are copied into a List before the bound collection is cleared below. The
            // ordering is lazy and is enumerated only when the new collection is built, so without
            // this copy it would read an already emptied source.
            var currentItems = (DocumentModels.ItemsSource as ObservableCollection<DocumentModel>).ToList();

            if (currentSortingCriteria.Type == SortingCriteriaType.ByTitle)
            {
                if (currentSortingDirection.Type == SortingDirectionType.Descending)
                {
                    sortedList = currentItems.OrderByDescending(d => d.DocumentName);
                }
                else
                {
                    sortedList = currentItems.OrderBy(d => d.DocumentName);
                }
            }
            else if (currentSortingCriteria.Type == SortingCriteriaType.ByDateModified)
            {
                if (currentSortingDirection.Type == SortingDirectionType.Descending)
                {
                    sortedList = currentItems.OrderByDescending(d => d.DateModified);
                }
                else
                {
                    sortedList = currentItems.OrderBy(d => d.DateModified);
                }
            }
            else if (currentSortingCriteria.Type == SortingCriteriaType.ByDateCreated)
            {
                if (currentSortingDirection.Type == SortingDirectionType.Descending)
                {
                    sortedList = currentItems.OrderByDescending(d => d.DateCreated);
                }
                else
                {
                    sortedList = currentItems.OrderBy(d => d.DateCreated);
                }
            }

            (DocumentModels.ItemsSource as ObservableCollection<DocumentModel>).Clear();
            // Building a new collection evaluates the ordering. BindDocumentModels then binds it
            // and reattaches the name filter.
            var sortedItems = new ObservableCollection<DocumentModel>(sortedList);
            BindDocumentModels(sortedItems);
        }

        /// <summary>
        /// GetDocumentById returns null on a 401 or any failure, and that null is still stored and
        /// Notify is still raised, so subscribers must handle a missing document.
        /// </summary>
        private async void OnImportDesign(object sender, RoutedEventArgs e)
        {
            SelectedDocument.SelectedDocumentModel = await GetDocumentById();
            OnNotify(e);
        }

        private async void RefreshDesignList(object sender, RoutedEventArgs e)
        {
            // Refresh fetches the whole list again. A failed fetch keeps what is shown.
            await PopulateAvailableDesigns();
        }

        private async void DeleteDesign(object sender, RoutedEventArgs e)
        {
            // Each row's delete button has that row's DocumentModel as its DataContext, which is
            // how the id to delete is found.
            var documentModel = (DocumentModel)((Button)sender).DataContext;
            await DeleteDocument(documentModel.DocumentId);
            // The list is fetched again after the delete instead of removing the row locally. The
            // DELETE response itself is not inspected.
            await PopulateAvailableDesigns();
        }

        /// <summary>
        /// The response is a DocumentModel whose Content is Base64 text, which is decoded to bytes
        /// and then read as UTF-8; for example "aGk=" yields "hi". Any exception, including a
        /// network error, bad JSON or invalid Base64, returns null.
        /// </summary>
        private async Task<string> GetDocumentById()
        {
            string requestUri = $"{ApplicationSettings.IntegrationServiceServerUrl}api/document/{DocumentIntegrationType.Revit}/getDocument/{SelectedDocumentModel.DocumentId}";

            try
            {
                var response = await HttpProviderService.GetAsync(requestUri);

                if (IsUnauthorizedResponse(response))
                {
                    HandleExpiredAccessToken();
                    return null;
                }

                var serverResponse = await response.Content.ReadAsByteArrayAsync();
                var documentModel = JsonConvert.DeserializeObject<DocumentModel>(Encoding.UTF8.GetString(serverResponse));
                var documentContent = Convert.FromBase64String(documentModel.Content);
                return Encoding.UTF8.GetString(documentContent);
            }
            catch
            {
                return null;
            }
        }

        private async Task DeleteDocument(Guid id)
        {
            string requestUri = $"{ApplicationSettings.IntegrationServiceServerUrl}api/document/{DocumentIntegrationType.Revit}/Delete/{id}";
            await HttpProviderService.DeleteAsync(requestUri);
        }

        /// <summary>
        /// Only 401 counts as an expired token. Other error codes fall through to normal response
        /// handling.
        /// </summary>
        private bool IsUnauthorizedResponse(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The message box blocks until it is dismissed, so AccessTokenExpired is raised only after
        /// the user has acknowledged the message.
        /// </summary>
        private void HandleExpiredAccessToken()
        {
            var expiredTokenTitle = LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.ExpiredToken.Title");
            MessageBox.Show(LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.AvailableDesignsControl.ExpiredToken.Message"), expiredTokenTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            OnAccessTokenExpired(new EventArgs());
        }

        #endregion Private methods

        #region Events

        /// <summary>
        /// Both raisers use a null-conditional invoke, so raising an event with no subscribers does
        /// nothing.
        /// </summary>
        public void OnNotify(EventArgs e)
        {
            Notify?.Invoke(this, e);
        }

        public void OnAccessTokenExpired(EventArgs e)
        {
            AccessTokenExpired?.Invoke(this, e);
        }

        #endregion Events
    }
}
