using System;
using System.IO;

namespace API.ChatManager {
    public class ModuleAPI {
        /// <summary>
        /// Looks up a user by the integer in field 0. A matching line must have at least ten
        /// fields, and every line holding the marker up to the match must start with an integer.
        /// Returns ten "unknown" strings when the file is missing or no line matches.
        /// </summary>
        public static string[] getUser(int uin) {
            string[] result = null;
            string line;
            string[] fields;
            result = new[] { "unknown", "unknown", "unknown", "unknown", "unknown", "unknown", "unknown", "unknown", "unknown", "unknown" };
            if (File.Exists(".\\data\\users.txt")) {
                using (StreamReader file = new StreamReader(".\\data\\users.txt"))
                while (((line = file.ReadLine()) != null)) {
                    // Lines without the marker are skipped, so blank or other lines never reach
                    // the integer conversion.
                    if (line.Contains("<string>")) {
                        fields = line.Split(new string[] { "<string>" }, StringSplitOptions.None);
                        if (Convert.ToInt32(fields[0]) == uin) {
                            result[0] = fields[0];
                            result[1] = fields[1];
                            result[2] = fields[2];
                            result[3] = fields[3];
                            result[4] = fields[4];
                            result[5] = fields[5];
                            result[6] = fields[6];
                            result[7] = fields[7];
                            result[8] = fields[8];
                            result[9] = fields[9];
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Each type name picks one slot: UIN 0, GROOP 1, NICK 2, ID 3, NAME 4, SEX 5, CITY 6,
        /// MONEY 7, STATUS 8, HOUSE 9. Any other name copies all ten fields unchanged. For example,
        /// type MONEY with value 50 keeps every field from getUser except slot 7, which becomes 50.
        /// </summary>
        public static void giveUser(string type, string value, int uin) {
            string[] userInfo = getUser(uin);
            string[] newUser = new string[10];
            if (type == "UIN") {
                newUser[0] = value;
            } else {
                newUser[0] = userInfo[0];
            }
            if (type == "GROOP") {
                newUser[1] = value;
            } else {
                newUser[1] = userInfo[1];
            }
            if (type == "NICK") {
                newUser[2] = value;
            } else {
                newUser[2] = userInfo[2];
            }
            if (type == "ID") {
                newUser[3] = value;
            } else {
                newUser[3] = userInfo[3];
            }
            if (type == "NAME") {
                newUser[4] = value;
            } else {
                newUser[4] = userInfo[4];
            }
            if (type == "SEX") {
                newUser[5] = value;
            } else {
                newUser[5] = userInfo[5];
            }
            if (type == "CITY") {
                newUser[6] = value;
            } else {
                newUser[6] = userInfo[6];
            }
            if (type == "MONEY") {
                newUser[7] = value;
            } else {
                newUser[7] = userInfo[7];
            }
            if (type == "STATUS") {
                newUser[8] = value;
            } else {
                newUser[8] = userInfo[8];
            }
            if (type == "HOUSE") {
                newUser[9] = value;
            } else {
                newUser[9] = userInfo[9];
            }
            StreamReader reader =new StreamReader(".\\data\\users.txt");
            string content = reader.ReadToEnd();
            // The reader is closed before the writer opens the same path, since opening the file
            // for writing while the reader still holds it would fail with a sharing error.
            reader.Close();
            // Replace works on plain text, so every place where the joined old record appears is
            // rewritten, not only the line getUser matched. When no user matched, the search text
            // is ten "unknown" values joined by the marker.
            content = content.Replace(userInfo[0] + "<string>" + userInfo[1] + "<string>" + userInfo[2] + "<string>" + userInfo[3] + "<string>" + userInfo[4] + "<string>" + userInfo[5] + "<string>" + userInfo[6] + "<string>" + userInfo[7] + "<string>" + userInfo[8] + "<string>" + userInfo[9], newUser[0] + "<string>" + newUser[1] + "<string>" + newUser[2] + "<string>" + newUser[3] + "<string>" + newUser[4] + "<string>" + newUser[5] + "<string>" + newUser[6] + "<string>" + newUser[7] + "<string>" + newUser[8] + "<string>" + newUser[9]);
            // This constructor replaces the file's contents with the edited text.
            StreamWriter writer = new StreamWriter(".\\data\\users.txt");
            writer.Write(content);
            writer.Close();
        }
        /// <summary>
        /// Rooms are keyed by the integer in field 2, not field 0. A match needs six fields, and
        /// the default is six "unknown" strings.
        /// </summary>
        public static string[] getRoom(int id) {
            string[] result = null;
            string line;
            string[] fields;
            result = new[] { "unknown", "unknown", "unknown", "unknown", "unknown", "unknown" };
            if (File.Exists(".\\data\\rooms.txt")) {
                using (StreamReader file = new StreamReader(".\\data\\rooms.txt"))
                while (((line = file.ReadLine()) != null)) {
                    if (line.Contains("<string>")) {
                        fields = line.Split(new string[] { "<string>" }, StringSplitOptions.None);
                        if (Convert.ToInt32(fields[2]) == id) {
                            result[0] = fields[0];
                            result[1] = fields[1];
                            result[2] = fields[2];
                            result[3] = fields[3];
                            result[4] = fields[4];
                            result[5] = fields[5];
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Type names map to NAME 0, DESCRIPTION 1, ID 2, LEVEL 3, QUIZ 4, CLOSED 5, and any other
        /// name leaves the room unchanged. The rewrite follows the same read, text Replace and
        /// write steps as giveUser.
        /// </summary>
        public static void giveRoom(string type, string value, int id) {
            string[] roomInfo = getRoom(id);
            string[] newRoom = new string[6];
            if (type == "NAME") {
                newRoom[0] = value;
            } else {
                newRoom[0] = roomInfo[0];
            }
            if (type == "DESCRIPTION") {
                newRoom[1] = value;
            } else {
                newRoom[1] = roomInfo[1];
            }
            if (type == "ID") {
                newRoom[2] = value;
            } else {
                newRoom[2] = roomInfo[2];
            }
            if (type == "LEVEL") {
                newRoom[3] = value;
            } else {
                newRoom[3] = roomInfo[3];
            }
            if (type == "QUIZ") {
                newRoom[4] = value;
            } else {
                newRoom[4] = roomInfo[4];
            }
            if (type == "CLOSED") {
                newRoom[5] = value;
            } else {
                newRoom[5] = roomInfo[5];
            }
            StreamReader reader =new StreamReader(".\\data\\rooms.txt");
            string content = reader.ReadToEnd();
            reader.Close();
            content = content.Replace(roomInfo[0] + "<string>" + roomInfo[1] + "<string>" + roomInfo[2] + "<string>" + roomInfo[3] + "<string>" + roomInfo[4] + "<string>" + roomInfo[5], newRoom[0] + "<string>" + newRoom[1] + "<string>" + newRoom[2] + "<string>" + newRoom[3] + "<string>" + newRoom[4] + "<string>"  + newRoom[5]);
            StreamWriter writer = new StreamWriter(".\\data\\rooms.txt");
            writer.Write(content);
            writer.Close();
        }
    }
}
