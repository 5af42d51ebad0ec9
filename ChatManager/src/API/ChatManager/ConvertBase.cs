using System;
using System.IO;

namespace API.ChatManager {
    public class ConvertBase {
        /// <summary>
        /// Returns field 0 (the UIN) of the first users.txt line whose field 3 (the ID) equals id.
        /// Returns 0 when no line matches.
        /// </summary>
        public static int IDToUIN(int id)  {
            int result=0;
            string line;
            string[] fields;
            using (StreamReader file = new StreamReader(".\\data\\users.txt"))
            while (((line = file.ReadLine()) != null)) {
                {
                    fields = line.Split(new string[] { "<string>" }, StringSplitOptions.None);
                    if (Convert.ToInt32(fields[3]) == id) {
                        result = Convert.ToInt32(fields[0]);
                        break;
                    }
                }
            }
            return result;
        }
    }
}
