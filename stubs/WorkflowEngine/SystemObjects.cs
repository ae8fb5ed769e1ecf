// Stand-in for the host workflow engine (the program that loads this plug-in): its contacts,
// users, addresses, phones, list entries, progress and attachments, plain.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Xpo;

namespace WorkflowEngine.SystemObjects
{
    public class Contact : XPLiteObject
    {
        int id = 0;
        string name = null;
        string designation = null;
        string email = null;

        public Contact()
        {
        }
        public Contact(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public string Name
        {
            get { return name; }
            set { SetPropertyValue("Name", ref name, value); }
        }

        public string Designation
        {
            get { return designation; }
            set { SetPropertyValue("Designation", ref designation, value); }
        }

        public string Email
        {
            get { return email; }
            set { SetPropertyValue("Email", ref email, value); }
        }

        [Association("Contact-Phone")]
        public XPCollection<Phone> Phones
        {
            get { return GetCollection<Phone>("Phones"); }
        }

        /// <summary>
        /// The contact's first phone of this type, or null.
        /// </summary>
        public Phone GetPhone(Phone.phoneType type)
        {
            return Phones.FirstOrDefault(p => p.PhoneType == type);
        }

        /// <summary>
        /// The first contact with this name and designation, or null.
        /// </summary>
        public static Contact GetContact(string name, string designation, IEnumerable<Contact> contacts)
        {
            return contacts.FirstOrDefault(c => c.Name == name && c.Designation == designation);
        }
    }

    public class User : Contact
    {
        string loginCode = null;

        public User()
        {
        }
        public User(Session session) : base(session) { }

        public string LoginCode
        {
            get { return loginCode; }
            set { SetPropertyValue("LoginCode", ref loginCode, value); }
        }
    }

    public class Address : XPLiteObject
    {
        int id = 0;
        string addressLines = null;
        string city = null;
        string province = null;
        string country = null;
        Contact contact = null;

        public Address()
        {
        }
        public Address(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public string AddressLines
        {
            get { return addressLines; }
            set { SetPropertyValue("AddressLines", ref addressLines, value); }
        }

        public string City
        {
            get { return city; }
            set { SetPropertyValue("City", ref city, value); }
        }

        public string Province
        {
            get { return province; }
            set { SetPropertyValue("Province", ref province, value); }
        }

        public string Country
        {
            get { return country; }
            set { SetPropertyValue("Country", ref country, value); }
        }

        public Contact Contact
        {
            get { return contact; }
            set { SetPropertyValue("Contact", ref contact, value); }
        }
    }

    public class Phone : XPLiteObject
    {
        public enum phoneType
        {
            EC_PHONE_CELLPHONE = 0,
            EC_PHONE_FAX = 1,
            EC_PHONE_OFFICE_2 = 2
        }

        int id = 0;
        Contact contact = null;
        phoneType type = phoneType.EC_PHONE_CELLPHONE;
        string number = null;

        public Phone()
        {
        }
        public Phone(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        [Association("Contact-Phone")]
        public Contact Contact
        {
            get { return contact; }
            set { SetPropertyValue("Contact", ref contact, value); }
        }

        public phoneType PhoneType
        {
            get { return type; }
            set { SetPropertyValue("PhoneType", ref type, value); }
        }

        public string Number
        {
            get { return number; }
            set { SetPropertyValue("Number", ref number, value); }
        }
    }

    /// <summary>
    /// An entry of a system list, such as a line type; AddInfo carries what the entry is for.
    /// </summary>
    public class ListParam : XPLiteObject
    {
        int id = 0;
        string description = null;
        string addInfo = null;

        public ListParam()
        {
        }
        public ListParam(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetPropertyValue("Description", ref description, value); }
        }

        public string AddInfo
        {
            get { return addInfo; }
            set { SetPropertyValue("AddInfo", ref addInfo, value); }
        }
    }

    /// <summary>
    /// An entry of a company list, found by the list's name and its code or description.
    /// </summary>
    public class CompanyListParam : ListParam
    {
        string listName = null;
        string code = null;

        public CompanyListParam()
        {
        }
        public CompanyListParam(Session session) : base(session) { }

        public string ListName
        {
            get { return listName; }
            set { SetPropertyValue("ListName", ref listName, value); }
        }

        public string Code
        {
            get { return code; }
            set { SetPropertyValue("Code", ref code, value); }
        }
    }

    /// <summary>
    /// The host shows the progress of long work; this plain one shows nothing.
    /// </summary>
    public class ProgressObject
    {
        public virtual void updateProgress(int percent, string message)
        {
        }
    }

    /// <summary>
    /// A file attached to a document; FileName is where its content lies, under the folder given.
    /// </summary>
    public class Attachment : XPLiteObject
    {
        public enum uploadStatus
        {
            Uploaded = 0,
            Delete = 1,
            UploadingDelete = 2
        }

        int id = 0;
        uploadStatus status = uploadStatus.Uploaded;
        string fileName = null;

        public Attachment()
        {
        }
        public Attachment(Session session) : base(session) { }

        [Key(true)]
        public int Id
        {
            get { return id; }
            set { SetPropertyValue("Id", ref id, value); }
        }

        public uploadStatus Status
        {
            get { return status; }
            set { SetPropertyValue("Status", ref status, value); }
        }

        public string FileName
        {
            get { return fileName; }
            set { SetPropertyValue("FileName", ref fileName, value); }
        }

        /// <summary>
        /// An attachment marked Delete goes on to UploadingDelete.
        /// </summary>
        public void uploadAttachment(ProgressObject progressObject, string folder)
        {
            if (status == uploadStatus.Delete)
                Status = uploadStatus.UploadingDelete;
        }

        public void deleteAttachment(ProgressObject progressObject, string folder)
        {
            string path = Path.Combine(folder ?? string.Empty, fileName);
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>
        /// Uploads the attachments marked Delete, then removes the file and row of each one in
        /// UploadingDelete.
        /// </summary>
        public static void DeleteAttachments<T>(XPCollection<T> attachments, ProgressObject progressObject) where T : Attachment
        {
            foreach (T attach in attachments.ToList())
            {
                if (attach.Status == uploadStatus.Delete)
                    attach.uploadAttachment(progressObject, "Uploads");
                if (attach.Status == uploadStatus.UploadingDelete)
                {
                    attach.deleteAttachment(progressObject, "Uploads");
                    attach.Delete();
                    attachments.Remove(attach);
                }
            }
        }
    }

    /// <summary>
    /// Marks members that the host fills with the updating user and time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UpdatedAuditInfoAttribute : Attribute
    {
    }
}
