/*
 * Handles a request to open a callback window. Validate reads four optional string fields from a
 * JSON map into properties, GetResponse returns a fixed acknowledgement text, and Handle builds a
 * CallbackViewModel around this handler and shows a CallbackWindow. Validate has to run before
 * Handle, because the view model gets the handler itself and the properties stay null until
 * Validate fills them. The pool check and the map-type check both throw before any field is read.
 */
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using Ticket.WPF.Converter;
using Ticket.WPF.Data;
using Ticket.WPF.View;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Connection.IPC
{
    public class CallbackHandler : IHandler
    {
        /// <summary>
        /// Each of the four properties is null when its key is absent, empty when the key holds
        /// JSON null, and the given text otherwise.
        /// </summary>
        public string Target { get; private set; }
        public string Title { get; private set; }
        public string Contact { get; private set; }
        public string Notes { get; private set; }


        /// <summary>
        /// Raw request body, kept until Validate parses it.
        /// </summary>
        private readonly JSONObject json;

        public CallbackHandler(JSONObject json)
        {
            this.json = json;
        }

        public void Validate()
        {
            // At least one ticket pool must be loaded in the main view model; otherwise the
            // request is refused with server error code 100200 before the body is looked at.
            if (App.MainViewModel.Pools.Count == 0)
            {
                throw new ServerException(100200, $"User has no ticket pool access, can't send message");
            }

            if (json.Type != JSONObject.JSONType.Map)
            {
                throw new InvalidOperationException($"Json must be of type map");
            }

            // Example: {"target": null} sets Target to an empty string, {"target": 5} throws, and
            // a body without the key leaves Target null; the other three keys follow the same
            // rule.
            if (json.TryGetValue("target", out JSONObject value))
            {
                if(value.Type == JSONObject.JSONType.Null)
                {
                    Target = string.Empty;
                }
                else if (value.Type == JSONObject.JSONType.String)
                {
                    Target = value.String;
                }
                else
                {
                    throw new InvalidOperationException("Target must be of type string");
                }
            }

            if (json.TryGetValue("title", out value))
            {
                if (value.Type == JSONObject.JSONType.Null)
                {
                    Title = string.Empty;
                }
                else if (value.Type == JSONObject.JSONType.String)
                {
                    Title = value.String;
                }
                else
                {
                    throw new InvalidOperationException("Title must be of type string");
                }
            }

            if (json.TryGetValue("contact", out value))
            {
                if (value.Type == JSONObject.JSONType.Null)
                {
                    Contact = string.Empty;
                }
                else if (value.Type == JSONObject.JSONType.String)
                {
                    Contact = value.String;
                }
                else
                {
                    throw new InvalidOperationException("Contact must be of type string");
                }
            }

            if (json.TryGetValue("notes", out value))
            {
                if (value.Type == JSONObject.JSONType.Null)
                {
                    Notes = string.Empty;
                }
                else if (value.Type == JSONObject.JSONType.String)
                {
                    Notes = value.String;
                }
                else
                {
                    throw new InvalidOperationException("Notes must be of type string");
                }
            }
        }

        public JSONObject GetResponse()
        {
            // Sent back as the reply whatever the request contained.
            return "Die Anfrage wird bearbeitet.";
        }

        /// <summary>
        /// Failures while building or showing the window are logged instead of thrown, so the
        /// returned task is always already completed.
        /// </summary>
        public Task Handle()
        {
            try
            {
                // The view model gets this handler and reads the validated fields from it.
                CallbackViewModel viewModel = new CallbackViewModel(App.General, App.MainViewModel, this);
                CallbackWindow callback = new CallbackWindow(viewModel);
                callback.Show();
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }

            return Task.CompletedTask;
        }
    }
}
