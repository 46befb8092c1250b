using System;
using System.Collections.Generic;
using System.Text;


namespace Engine.Net{
    
    /// <summary>
    /// Формирует сигнатуры запросов.
    /// </summary>
    public static class RequestSigner {

        private static int CHARS_LIMIT = 100;

        /// <summary>
        /// Values are appended after the secret key, each cut to its first 100 characters. Sorting
        /// the characters makes the digest independent of dictionary order, so "ab" and "ba" give
        /// the same digest. A null value makes ToString throw.
        /// </summary>
        public static string getRequestSignature(Dictionary<string, object> data, string secretKey) {

            // сгенерируем сигнатуру на основе данных из request.data
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(secretKey); // Добавляем секретный ключ ко всем параментрам

            if (data != null) {
                foreach (KeyValuePair<string, object> dataValue in data) {

                    // Если текст переменной слишком большой то берем часть текста
                    if (dataValue.Value.ToString().Length > CHARS_LIMIT) {
                        string partOfData = dataValue.Value.ToString().Substring(0, CHARS_LIMIT);
                        stringBuilder.Append(partOfData);
                    }
                    // Добавляем каждую переменную запроса
                    else {
                        stringBuilder.Append(dataValue.Value);
                    }
                }
            }

            // переводим строку в массив символов и сортируем его
            char[] charArray = new char[stringBuilder.Length];
            stringBuilder.CopyTo(0, charArray, 0, stringBuilder.Length);
            Array.Sort(charArray);
            return HashUtil.md5HexDigest(charArray);
        }

        /// <summary>
        /// Строит MD5 подпись по символам строки, отсортированным по возрастанию
        /// </summary>
        public static string simpleSignature(string text) {
            // Sorts the characters the same way as getRequestSignature, but with no key and no
            // truncation, so "cab" and "abc" give the same digest.
            char[] charArray = new char[text.Length];
            text.CopyTo(0, charArray, 0, text.Length);
            Array.Sort(charArray);
            return HashUtil.md5HexDigest(charArray);
        }
    }
}
