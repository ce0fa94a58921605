/*
 * Drives the expenses list through MessagingCenter: the expenses page and its detail page send
 * load, sort, add and delete requests, and each handler acts only when this model is bound to the
 * sending page or to the current detail. Adds and deletes go to the member service on a pool
 * thread, which then refetches the member's expenses; each fetched list is sorted by the chosen
 * index on the main thread and replaces ExpensesList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class ExpensesViewModel : BaseViewModel
    {
        private ObservableCollection<ExpenseModel> _expensesList;
        private bool _isResultTextVisible;
        /// <summary>
        /// Kept across reloads so a refetch keeps the chosen order; it starts at 0, which sorts by
        /// date.
        /// </summary>
        private int _sortIndex;

        /// <summary>
        /// Replaced whole on each show rather than edited, so binding gets one change per refresh.
        /// </summary>
        public ObservableCollection<ExpenseModel> ExpensesList
        {
            get => _expensesList;
            set
            {
                _expensesList = value;
                OnPropertyChanged(nameof(ExpensesList));
            }
        }

        public bool IsResultTextVisible
        {
            get => _isResultTextVisible;
            set
            {
                _isResultTextVisible = value;
                OnPropertyChanged(nameof(IsResultTextVisible));
            }
        }

        public ExpensesViewModel()
        {
            // Starts empty so a sort before the first load has a list to work on.
            ExpensesList = new ObservableCollection<ExpenseModel>();
            SetTemplateDefaults();

            // A page left through the menu never sends "terminate subscriptions", so each handler
            // only serves the page bound to this view model.
            MessagingCenter.Subscribe<ExpensesPage, int>(this, "load data", (sender, value) =>
            {
                if (sender.BindingContext == this)
                    LoadExpenses();
            });
            MessagingCenter.Subscribe<ExpensesPage, int>(this, "sort expenses", (sender, value) =>
            {
                if (sender.BindingContext == this)
                    SortExpenses(value);
            });
            // Add and delete share SaveExpense; the flag picks the service call.
            MessagingCenter.Subscribe<ExpensesPage, ExpenseModel>(this, "add expense", (sender, value) =>
            {
                if (sender.BindingContext == this)
                    SaveExpense(value, false);
            });
            MessagingCenter.Subscribe<ExpensesPage, ExpenseModel>(this, "delete expense", (sender, value) =>
            {
                if (sender.BindingContext == this)
                    SaveExpense(value, true);
            });
            // The detail page is a modal over the expenses page that is the current detail.
            MessagingCenter.Subscribe<ExpensesDetailPage, ExpenseModel>(this, "delete expense", (sender, value) =>
            {
                // The detail page is not bound to this model, so only the model of the current
                // detail acts; a null Detail matches nothing.
                if (MasterDetPage.MDPage.Detail?.BindingContext == this)
                    SaveExpense(value, true);
            });
            MessagingCenter.Subscribe<ExpensesDetailPage, int>(this, "load data", (sender, value) =>
            {
                if (MasterDetPage.MDPage.Detail?.BindingContext == this)
                    LoadExpenses();
            });
            // Only the bound page's terminate removes these handlers; other models keep theirs.
            MessagingCenter.Subscribe<ExpensesPage>(this, "terminate subscriptions", (sender) =>
            {
                if (sender.BindingContext == this)
                    Unsubscribe();
            });
        }

        /// <summary>
        /// Each call repeats the sender type, argument type and message of one Subscribe, since
        /// MessagingCenter needs all three to find the handler.
        /// </summary>
        private void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<ExpensesPage, int>(this, "load data");
            MessagingCenter.Unsubscribe<ExpensesPage, int>(this, "sort expenses");
            MessagingCenter.Unsubscribe<ExpensesPage, ExpenseModel>(this, "add expense");
            MessagingCenter.Unsubscribe<ExpensesPage, ExpenseModel>(this, "delete expense");
            MessagingCenter.Unsubscribe<ExpensesDetailPage, ExpenseModel>(this, "delete expense");
            MessagingCenter.Unsubscribe<ExpensesDetailPage, int>(this, "load data");
            MessagingCenter.Unsubscribe<ExpensesPage>(this, "terminate subscriptions");
        }

        private void SetTemplateDefaults()
        {
            // Shows menu and back; back is broadcast from this model rather than navigating here.
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => { MessagingCenter.Send(this, "back button"); });
        }

        private MemberClient GetClient()
        {
            // A new client per call, built from the token in Application.Properties; a missing
            // Access_Token key throws.
            return new MemberClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
        }

        /// <summary>
        /// Posts the expense (added or deleted), then reloads the list from the server.
        /// </summary>
        private void SaveExpense(ExpenseModel expense, bool delete)
        {
            if (expense == null)
                return;

            // Runs on a pool thread so the service calls do not hold the UI thread.
            Task.Run(() =>
            {
                if (delete)
                    GetClient().DeleteExpense(expense);
                else
                    GetClient().AddOrUpdateExpense(expense);

                // Refetches once the save call returns, so the list shows the server's state.
                FetchExpenses();
            });
        }

        private void LoadExpenses()
        {
            Task.Run(() => FetchExpenses());
        }

        private void FetchExpenses()
        {
            // Convert.ToInt32 gives 0 for a null value, but a missing MasterID key throws.
            int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
            // A null reply becomes an empty list, so the page shows its no-results text instead of
            // failing.
            List<ExpenseModel> expenses = GetClient().GetEnrolleeExpenses(masterId) ?? new List<ExpenseModel>();

            // ExpensesList is bound to the page, so it is replaced on the main thread.
            Device.BeginInvokeOnMainThread(() => ShowExpenses(expenses));
        }

        private void SortExpenses(int index)
        {
            // -1 comes from a picker nothing was picked in; the list then keeps the date order.
            _sortIndex = index;
            // Re-sorts the list already shown without a fetch; e.g. index 2 on amounts 20, 75, 5
            // gives 75, 20, 5.
            ShowExpenses(ExpensesList.ToList());
        }

        /// <summary>
        /// Index as in the sort picker: 1 doctor (A to Z), 2 amount (highest first), otherwise
        /// date (newest first).
        /// </summary>
        private void ShowExpenses(List<ExpenseModel> expenses)
        {
            IEnumerable<ExpenseModel> sorted;
            switch (_sortIndex)
            {
                case 1:
                    // Case is ignored under the current culture, so "adams" comes before "Baker";
                    // a null doctor sorts first.
                    sorted = expenses.OrderBy(e => e.Doctor, StringComparer.CurrentCultureIgnoreCase);
                    break;
                case 2:
                    sorted = expenses.OrderByDescending(e => e.Ammount);
                    break;
                default:
                    // Newest first; e.g. days 3, 10 and 7 of one month come out 10, 7, 3.
                    sorted = expenses.OrderByDescending(e => e.Date);
                    break;
            }

            ExpensesList = new ObservableCollection<ExpenseModel>(sorted);
            // Computed from the new list, so it is true exactly when there is nothing to show.
            IsResultTextVisible = !ExpensesList.Any();
        }
    }
}
