/*
 * Parses a send-message IPC request into properties, then opens a message window that works from
 * them. Validate checks pool access and the top-level map, and reads pool, ticket and the required
 * createNewTicket flag. It passes an optional identity to ValidateIdentity and the message body to
 * ValidateMail, which resolves the signature, the content, file-backed content and attachments.
 * Handle builds a MessageViewModel around the handler. GetMailItem, GetIdentity and
 * GetMatchingIdentities then turn the parsed values into a mail item, a new external identity, or
 * a ranked list of existing identities. Validate must run first; until it does, every parsed
 * property keeps its default.
 */
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using System.Collections.ObjectModel;
using System.IO;
using Ticket.WPF.Converter;
using Ticket.WPF.Data;
using Ticket.WPF.View;
using Ticket.WPF.ViewModel;

namespace Ticket.WPF.Connection.IPC
{
    public class SendMessageHandler : IHandler
    {
        /// <summary>
        /// Validate accepts only the "mail" message type string.
        /// </summary>
        public enum MessageTypeEnum { Mail, SMS }

        /// <summary>
        /// File appears in a request only as contentType "file", which ValidateMail replaces with
        /// the file's own type, so ContentType ends up Text, HTML or XHTML.
        /// </summary>
        public enum ContentTypeEnum { Text, HTML, XHTML, File }

        /// <summary>
        /// One attachment whose bytes are already loaded during validation, either read from disk
        /// or decoded from base64.
        /// </summary>
        public class Attachment
        {
            public string Filename { get; set; }
            public byte[] Data { get; set; }
        }


        /// <summary>
        /// Pool and Ticket stay null when their key is absent.
        /// </summary>
        public int? Pool { get; private set; }
        public int? Ticket { get; private set; }
        public bool CreateNewTicket { get; private set; }

        public int? IdentityID { get; private set; }
        public string IdentityTitle { get; private set; }
        public int? Salutation { get; private set; }
        public string Firstname { get; private set; }
        public string Lastname { get; private set; }
        public string IDString { get; private set; }
        /// <summary>
        /// Both lists start empty, so identity creation and matching can enumerate them even when
        /// the request has no identity.
        /// </summary>
        public List<string> IdentityMails { get; private set; } = new List<string>();
        public List<string> IdentityPhonenumbers { get; private set; } = new List<string>();

        public MessageTypeEnum MessageType { get; private set; }
        #region Mail
        public string To { get; private set; }
        public string CC { get; private set; }
        public string BCC { get; private set; }
        public string Subject { get; private set; }
        public ContentTypeEnum ContentType { get; private set; }
        public ContentTypeEnum FileType { get; private set; }
        public string Content { get; private set; }
        public string ContentPlain { get; private set; }
        public ContentTypeEnum SignatureType { get; private set; }
        public string Signature { get; private set; }
        public List<Attachment> Attachments { get; private set; } = new List<Attachment>();
        #endregion

        /// <summary>
        /// Pairs a candidate identity with its rank; a lower MatchQuality is a stronger match,
        /// starting at 0 for an external tag match.
        /// </summary>
        public class IdentityMatch
        {
            public Identity Identity { get; }
            public int MatchQuality { get; }

            public IdentityMatch(Identity id, int quality)
            {
                Identity = id;
                MatchQuality = quality;
            }
        }

        private JSONObject json;

        public SendMessageHandler(JSONObject json)
        {
            this.json = json;
        }

        /// <summary>
        /// Parses the request in a fixed order; the first failing check throws and leaves the
        /// properties set before it in place.
        /// </summary>
        public void Validate()
        {
            if (App.MainViewModel.Pools.Count == 0)
            {
                throw new ServerException(100200, $"User has no ticket pool access, can't send message");
            }
            // Any InvalidCastException raised inside this block is rewrapped as
            // InvalidOperationException, so callers see one failure type for malformed bodies; the
            // pool check above stays outside and keeps its ServerException.
            try
            {
                if (json.Type != JSONObject.JSONType.Map)
                {
                    throw new InvalidOperationException($"Json must be of type map");
                }
                JSONObject value;
                if (json.TryGetValue("pool", out value))
                {
                    Pool = value.IntOrNull;
                }
                if (json.TryGetValue("ticket", out value))
                {
                    Ticket = value.IntOrNull;
                }
                // createNewTicket is mandatory and read through Bool; messageType and message are
                // mandatory as well, while pool, ticket and identity are optional.
                if (!json.TryGetValue("createNewTicket", out value))
                {
                    throw new InvalidOperationException("Request must include createNewTicket flag");
                }
                CreateNewTicket = value.Bool;
                if (json.TryGetValue("identity", out value))
                {
                    ValidateIdentity(value);
                }
                if (!json.TryGetValue("messageType", out value))
                {
                    throw new InvalidOperationException("Request must include message type");
                }
                // Both keys are checked before the type is switched on, so a missing body is
                // reported even for an unsupported type.
                if (!json.TryGetValue("message", out JSONObject messageBody))
                {
                    throw new InvalidOperationException("Request must include message body");
                }
                switch (value.String)
                {
                    case "mail":
                        ValidateMail(messageBody);
                        break;
                    default:
                        throw new InvalidOperationException($"Message type {value.String} not implemented");
                }
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidOperationException("Invalid json cast", ex);
            }
        }

        /// <summary>
        /// Accepts an identity given as a bare number, taken as IdentityID, a map of identity
        /// fields, or null, which leaves every identity property unset.
        /// </summary>
        private void ValidateIdentity(JSONObject json)
        {
            switch (json.Type)
            {
                case JSONObject.JSONType.NumberDecimal:
                    IdentityID = json.Int;
                    break;
                case JSONObject.JSONType.Map:
                    if (json.TryGetValue("title", out JSONObject value))
                    {
                        IdentityTitle = value.String;
                    }
                    if (json.TryGetValue("salutation", out value))
                    {
                        Salutation = value.IntOrNull;
                    }
                    if (json.TryGetValue("firstname", out value))
                    {
                        Firstname = value.String;
                    }
                    if (json.TryGetValue("lastname", out value))
                    {
                        Lastname = value.String;
                    }
                    if (json.TryGetValue("idString", out value))
                    {
                        IDString = value.String;
                    }
                    // A mail key holding null counts as absent; any other non-array value throws,
                    // and each array item is read as a string. The phone list below follows the
                    // same rule.
                    if (json.TryGetValue("mail", out value) && !value.IsNull)
                    {
                        if (value.Type != JSONObject.JSONType.Array)
                        {
                            throw new InvalidOperationException("Json of mail list must be of type array");
                        }
                        foreach (JSONObject item in value.Array)
                        {
                            IdentityMails.Add(item.String);
                        }
                    }
                    if (json.TryGetValue("phone", out value) && !value.IsNull)
                    {
                        if (value.Type != JSONObject.JSONType.Array)
                        {
                            throw new InvalidOperationException("Json of phone list must be of type array");
                        }
                        foreach (JSONObject item in value.Array)
                        {
                            IdentityPhonenumbers.Add(item.String);
                        }
                    }
                    break;
                case JSONObject.JSONType.Null:
                    break;
                default:
                    throw new InvalidOperationException("Identity must be either null, int or map");
            }
        }

        /// <summary>
        /// Reads the mail body. The signature is resolved before the content because the text, html
        /// and xhtml branches below append or embed it.
        /// </summary>
        private void ValidateMail(JSONObject json)
        {
            if (json.Type != JSONObject.JSONType.Map)
            {
                throw new InvalidOperationException($"Json of message body must be of type map");
            }
            JSONObject value;
            // To, CC and BCC are optional and stay null when absent; subject is required.
            if (json.TryGetValue("to", out value))
            {
                To = value.String;
            }
            if (json.TryGetValue("cc", out value))
            {
                CC = value.String;
            }
            if (json.TryGetValue("bcc", out value))
            {
                BCC = value.String;
            }
            if (!json.TryGetValue("subject", out value))
            {
                throw new InvalidOperationException("Message body must include subject");
            }
            Subject = value.String;
            // Both signature forms default to empty, so the content branches can append them
            // without checks.
            string optSignaturePlain = string.Empty;
            string optSignature = string.Empty;
            // A signature applies only when both signatureType and signature are present; either
            // one alone is ignored. Example: type "text" with "Regards" gives "<p>Regards</p>" for
            // HTML use and "Regards" for plain text, while the html and xhtml types fill only the
            // HTML form.
            if (json.TryGetValue("signatureType", out JSONObject signatureType) && json.TryGetValue("signature", out JSONObject signature))
            {
                switch (signatureType.String)
                {
                    case "text":
                        optSignature = $"<p>{signature.String}</p>";
                        optSignaturePlain = signature.String;
                        break;
                    case "html":
                        optSignature = signature.String;
                        break;
                    case "xhtml":
                        optSignature = CustomRichtextConverter.ToHtml(signature.String);
                        break;
                    default:
                        throw new InvalidOperationException($"Signature type {signatureType.String} not implemented");
                }
            }

            if (!json.TryGetValue("contentType", out value))
            {
                throw new InvalidOperationException("Message body must include content type");
            }
            string type = value.String;
            if (!json.TryGetValue("content", out value))
            {
                throw new InvalidOperationException("Message body must include content");
            }
            string content = value.String;
            if (json.TryGetValue("contentPlain", out value))
            {
                ContentPlain = value.String;
            }
            // For file content, content holds a path. fileType replaces the content type and the
            // file's text replaces the path, so a file of type html then takes the html branch
            // below.
            if (type == "file")
            {
                if (!json.TryGetValue("fileType", out value))
                {
                    throw new InvalidOperationException("File content must include file type");
                }
                type = value.String;
                string file = content;
                if (!File.Exists(file))
                {
                    throw new InvalidOperationException("Content file must exist");
                }
                content = File.ReadAllText(file);
            }
            // Example with a text signature "Regards": text content "Hi" becomes "Hi\nRegards";
            // html content "<b>Hi</b>" becomes "<b>Hi</b><p>Regards</p>"; xhtml content is
            // converted together with the HTML signature at the answer font size.
            switch (type)
            {
                case "text":
                    ContentType = ContentTypeEnum.Text;
                    Content = string.IsNullOrWhiteSpace(optSignaturePlain) ? content : content + "\n" + optSignaturePlain;
                    // An explicit contentPlain wins; otherwise the text content with its signature
                    // also serves as the plain version. For html and xhtml, ContentPlain stays
                    // null unless the request gave one.
                    if (ContentPlain is null)
                    {
                        ContentPlain = Content;
                    }
                    break;
                case "html":
                    ContentType = ContentTypeEnum.HTML;
                    Content = content + optSignature;
                    break;
                case "xhtml":
                    ContentType = ContentTypeEnum.XHTML;
                    Content = CustomRichtextConverter.ToHtml(content, TicketViewModel.AnswerFontSize, optSignature);
                    break;
                default:
                    throw new InvalidOperationException($"Content type {type} not implemented");
            }
            // Each attachment needs name, type and data. Type "file" reads data as a path from
            // disk, type "base64" decodes it, and invalid base64 raises FormatException from
            // Convert. Any other type or a missing file throws, and attachments parsed before the
            // failing one stay in the list.
            if (json.TryGetValue("attachments", out value))
            {
                if (value.Type != JSONObject.JSONType.Array)
                {
                    throw new InvalidOperationException("Json for attachment list must be of type array");
                }
                foreach (JSONObject item in value.Array)
                {
                    if (item.Type != JSONObject.JSONType.Map)
                    {
                        throw new InvalidOperationException("Json for single attachment must be of type map");
                    }
                    Attachment attachment = new Attachment();
                    if (!item.TryGetValue("name", out value))
                    {
                        throw new InvalidOperationException("Attachment must include filename");
                    }
                    attachment.Filename = value.String;
                    if (!item.TryGetValue("type", out value))
                    {
                        throw new InvalidOperationException("Attachment must include file type");
                    }
                    string fileType = value.String;
                    if (!item.TryGetValue("data", out value))
                    {
                        throw new InvalidOperationException("Attachment must include data");
                    }
                    string data = value.String;
                    switch (fileType)
                    {
                        case "file":
                            if (!File.Exists(data))
                            {
                                throw new InvalidOperationException($"File {data} not found");
                            }
                            attachment.Data = File.ReadAllBytes(data);
                            break;
                        case "base64":
                            attachment.Data = Convert.FromBase64String(data);
                            break;
                        default:
                            throw new InvalidOperationException($"File type {fileType} not supported");
                    }
                    Attachments.Add(attachment);
                }
            }
        }

        public JSONObject GetResponse()
        {
            return "Die Anfrage wird bearbeitet.";
        }

        /// <summary>
        /// Window creation errors are logged, not thrown; the returned task is always already
        /// completed.
        /// </summary>
        public Task Handle()
        {
            try
            {
                MessageViewModel viewModel = new MessageViewModel(App.General, App.MainViewModel, this);
                MessageWindow window = new MessageWindow(viewModel);
                window.Show();
            }
            catch (Exception ex)
            {
                App.LogException(ex, true);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Builds an email item from the parsed mail fields, stamped with the local current time.
        /// HTML is set only for HTML and XHTML content; text content reaches the item only through
        /// Plain, which Validate filled from Content.
        /// </summary>
        public MailItem GetMailItem()
        {
            MailItem mailItem = new MailItem()
            {
                Type = TicketType.EMail,
                Created = DateTime.Now,
                Subject = Subject,
                To = To,
                CC = CC,
                BCC = BCC,
                Plain = ContentPlain,

            };
            if (ContentType == ContentTypeEnum.HTML || ContentType == ContentTypeEnum.XHTML)
            {
                mailItem.HTML = Content;
            }
            return mailItem;
        }


        /// <summary>
        /// Builds a new external identity from the parsed fields, with IDString as its external
        /// tag. A missing salutation becomes 0 cast to IdentitySalutation. Each mail string becomes
        /// one mail entry and each phone string one Other entry.
        /// </summary>
        public Identity GetIdentity()
        {
            return new Identity()
            {
                Created = DateTime.Now,
                IsExtern = true,
                ExternalTag = IDString,
                Title = IdentityTitle,
                Salutation = (Identity.IdentitySalutation)Salutation.GetValueOrDefault(),
                Firstname = Firstname,
                Lastname = Lastname,
                Mail = new ObservableCollection<Identity.IdentityMail>(IdentityMails.Select(x => new Identity.IdentityMail() { Mail = x })),
                Other = new ObservableCollection<Identity.IdentityOther>(IdentityPhonenumbers.Select(x => new Identity.IdentityOther() { Entry = x })),
            };
        }

        /// <summary>
        /// Ranks existing identities against the request, adding each identity at most once under
        /// the first rule it meets: 0 for an external tag equal to IDString, 1 for any mail in
        /// IdentityMails, 2 for any Other entry in IdentityPhonenumbers, 3 for the same last and
        /// first name, 4 for the same last name. Identities that meet no rule are left out.
        /// </summary>
        public List<IdentityMatch> GetMatchingIdentities(IEnumerable<Identity> identities)
        {
            List<IdentityMatch> identityMatches = new List<IdentityMatch>();

            foreach (Identity identity in identities)
            {
                // An identity without a tag never matches here, even when IDString is null too.
                if (identity.ExternalTag != null && identity.ExternalTag == IDString)
                {
                    identityMatches.Add(new IdentityMatch(identity, 0));
                    continue;
                }

                foreach (Identity.IdentityMail mail in identity.Mail)
                {
                    if (IdentityMails.Contains(mail.Mail))
                    {
                        identityMatches.Add(new IdentityMatch(identity, 1));
                        break;
                    }
                }
                // Detects whether the mail loop just added this identity by comparing IDs with the
                // last entry, so the weaker rules are skipped for it.
                if (identityMatches.Count > 0 && identityMatches.Last().Identity.ID == identity.ID)
                {
                    continue;
                }
                foreach (Identity.IdentityOther other in identity.Other)
                {
                    if (IdentityPhonenumbers.Contains(other.Entry))
                    {
                        identityMatches.Add(new IdentityMatch(identity, 2));
                        break;
                    }
                }
                if (identityMatches.Count > 0 && identityMatches.Last().Identity.ID == identity.ID)
                {
                    continue;
                }
                // Null names never match. Example: for a request with first name X and last name
                // Y, an identity Y/X ranks 3 and an identity Y/Z ranks 4.
                if (identity.Lastname != null && identity.Lastname == Lastname && identity.Firstname != null && identity.Firstname == Firstname)
                {
                    identityMatches.Add(new IdentityMatch(identity, 3));
                    continue;
                }
                else if (identity.Lastname != null && identity.Lastname == Lastname)
                {
                    identityMatches.Add(new IdentityMatch(identity, 4));
                    continue;
                }
                else if (identity.Lastname != null && identity.Lastname == Lastname)
                {
                    identityMatches.Add(new IdentityMatch(identity, 5));
                    continue;
                }
            }
            // OrderBy is stable, so identities of equal quality keep their input order.
            return identityMatches.OrderBy(x => x.MatchQuality).ToList();
        }
    }
}
