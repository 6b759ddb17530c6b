/*
 * Read-only view model over an IUser for list display, forwarding each property to the model on
 * every read.
 */
using System;
using BrainO.Core.Interfaces;
namespace BrainO.Core
{
    /// <summary>
    /// Class for show the users in the user list
    /// </summary>
    public class UserVM : BaseViewModel
    {
        private IUser Model
        {
            get;
            set;
        }
        public UserVM(IUser model)
        {
            this.Model = model;
        }

        public string UserId
        {
            // Exposes the model's Id under the name UserId.
            get { return Model.Id; }
        }

        public string UserName
        {
            get { return Model.Name; }
        }

        public string UserEmail
        {
            get { return Model.Email; }
        }

        public string UserToken
        {
            get { return Model.Token; }
        }

        /// <summary>
        /// Passed through as is; nothing here compares it with the current time.
        /// </summary>
        public DateTime TokenExpirationDate
        {
            get { return Model.TokenExpirationDate; }
        }

    }
}
