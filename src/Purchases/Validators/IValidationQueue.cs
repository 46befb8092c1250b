/*
 * Declares a queue whose elements are added by content and read or removed by file name, with
 * getters for the first and last command.
 */
using LitJson;
using utils;
using System.Xml.XPath;
using System.Security.Cryptography;

namespace Purchases.Validators {
	public interface IValidationQueue {
		
		void init();

		void removeElement(string fileName);

		void addElement(string content);

		string getCommandContent(string fileName);

		string getFirstCommand();

		string getLastCommand();
	}
}
