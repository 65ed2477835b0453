/*
 * Supplies user-visible texts for menus, dialogs, charts, the status bar and the control panel, in
 * English or Bulgarian. Each static property's getter switches on AppMainForm.AppLanguage and
 * returns the literal for the matching language. Any other value falls back to the English
 * literal. Nothing is cached, so after a language change a caller has to read the properties again
 * and reassign them to its controls before the new wording appears. A few entries splice in
 * AppMainForm.AppName, and one returns a ten-entry array of axis captions instead of a single
 * string.
 */
namespace FENTEDOR
{
    using System;

    /// <summary>
    /// The class is static and declares no fields, so it holds no state of its own. Every property
    /// below works out its text from the current language each time it is read, and is reached as
    /// AppStrings.Name without an instance.
    /// </summary>
    public static class AppStrings
    {
        #region Form + Menu + Status

        /// <summary>
        /// Message for a device that cannot be found. Like every property in this class, it has
        /// only a getter with three branches: English, Bulgarian, and a default that repeats the
        /// English literal. Because of that default, a Language value other than the two named ones
        /// still gets readable English text, never null.
        /// </summary>
        public static string IoManagerDeviceErrorText
        {
            get
            {
                // AppLanguage is read once per access and the result is not stored. Two reads
                // taken on either side of a language change therefore return different languages,
                // and a screen relabelled halfway through a switch can end up mixing both.
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Device not found.";
                    case Language.Bulgarian:
                        return "Устройството не е намерено.";
                    default:
                        return "Device not found.";
                };
            }
        }

        /// <summary>
        /// Message for a failed USB transfer. The recovery step, reinserting the cable, exists only
        /// as wording for the user; nothing in this class reconnects or retries.
        /// </summary>
        public static string IoManagerUsbErrorText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "USB communication problem. Reinsert the USB cable.";
                    case Language.Bulgarian:
                        return "Проблем при USB комуникацията. Включете наново USB кабела.";
                    default:
                        return "USB communication problem. Reinsert the USB cable.";
                };
            }
        }

        /// <summary>
        /// Shown when measurement data cannot be appended to the day's file.
        /// </summary>
        public static string SignalManagerSaveErrorText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "The measurement cannot be saved.";
                    case Language.Bulgarian:
                        return "Измерването не може да бъде записано.";
                    // The default branch repeats the English literal instead of sharing it.
                    // Changing the English wording here, or in any other property of this class,
                    // means editing both the English case and the default case. Otherwise an
                    // unrecognised language keeps showing the old text.
                    default:
                        return "The measurement cannot be saved.";
                };
            }
        }

        /// <summary>
        /// Device status warning written in capitals with an exclamation mark. The Bulgarian
        /// literal is also in capitals, so edits to one language should keep the same style in the
        /// other.
        /// </summary>
        public static string MenuStripDeviceStatusText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "DEVICE IS NOT CONNECTED!";
                    case Language.Bulgarian:
                        return "УСТРОЙСТВОТО НЕ Е СВЪРЗАНО!";
                    default:
                        return "DEVICE IS NOT CONNECTED!";
                }
            }
        }

        public static string MenuStripFileText
        {
            get 
            { 
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        // If this text goes to a Windows Forms menu item, the ampersand makes the
                        // following letter the Alt access key. That gives Alt+F in English and
                        // Alt+Ф in Bulgarian, and removing the ampersand removes the shortcut in
                        // that language.
                        return "&File";
                    case Language.Bulgarian:
                        return "&Файл";
                    default:
                        return "&File";
                }
            }
        }

        /// <summary>
        /// Caption for the open command. The trailing ellipsis follows the common convention that a
        /// further dialog appears before anything is opened.
        /// </summary>
        public static string MenuStripFileOpenText 
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Open...";
                    case Language.Bulgarian:
                        return "Отвори...";
                    default:
                        return "Open...";
                }
             }
        }

        /// <summary>
        /// Descriptive text that goes with the open command. Unlike the menu caption above, it has
        /// no ampersand and no ellipsis.
        /// </summary>
        public static string MenuStripFileOpenTtText 
        {
             get 
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Open data file";
                    case Language.Bulgarian:
                        return "Отваря файл с данни";
                    default:
                        return "Open data file";
                }
             }
        }

        /// <summary>
        /// One message covers both a badly formatted file and a corrupted one. The user is
        /// therefore not told which of the two conditions occurred.
        /// </summary>
        public static string MenuStripFileOpenErrorText
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "The file is not in a proper format or is corrupted!";
                    case Language.Bulgarian:
                        return "Файлът не е подходящ формат или е повреден!";
                    default:
                        return "The file is not in a proper format or is corrupted!";
                }
             }
        }

        /// <summary>
        /// Caption for saving the screen as an image. Like Open and Exit, it ends in an ellipsis in
        /// both languages.
        /// </summary>
        public static string MenuStripFileSaveScreenText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Save Screen...";
                    case Language.Bulgarian:
                        return "Запис екран...";
                    default:
                        return "Save Screen...";
                }
            }
        }

        /// <summary>
        /// Longer description of the screen-save command. It states that the result is an image,
        /// but the image format is not fixed by this text.
        /// </summary>
        public static string MenuStripFileSaveScreenTtText 
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Save application screen as an image";
                    case Language.Bulgarian:
                        return "Записва текущия екран на програмата в графичен формат";
                    default:
                        return "Save application screen as an image";
                }
             }
        }

        /// <summary>
        /// Exit also ends in an ellipsis, which suggests a prompt comes next. Any confirmation has
        /// to be supplied by whatever code handles the command, because this property only returns
        /// text.
        /// </summary>
        public static string MenuStripFileExitText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Exit...";
                    case Language.Bulgarian:
                        return "Изход...";
                    default:
                        return "Exit...";
                }
            }
        }

        /// <summary>
        /// Plain description of leaving the program, with no ampersand or ellipsis.
        /// </summary>
        public static string MenuStripFileExitTtText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Application exit";
                    case Language.Bulgarian:
                        return "Излизане от програмата";
                    default:
                        return "Application exit";
                 }
             }
        }

        /// <summary>
        /// The top-level captions File, Tools, Settings and Help use distinct access letters in
        /// both languages: F, T, S, H and Ф, И, Н, П. Keep them distinct when renaming any of them,
        /// so each letter still leads to a single menu.
        /// </summary>
        public static string MenuStripToolsText 
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                       return "&Tools";
                    case Language.Bulgarian:
                       return "&Инструменти";
                    default:
                       return "&Tools";
                }
             }
         }

         /// <summary>
         /// The same word without the ellipsis is returned separately by CalibrationBoxText and
         /// PanelControlModeCalibrationText. The three are independent literals, so renaming one
         /// leaves the others unchanged.
         /// </summary>
         public static string MenuStripToolsCalibrationText 
         {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Calibration...";
                    case Language.Bulgarian:
                        return "Калибриране...";
                    default:
                        return "Calibration...";
                }
             }
         }

         /// <summary>
         /// Description of the calibration command in both languages. It refers to coefficients,
         /// matching the matrix and bias labels in the calibration box section.
         /// </summary>
         public static string MenuStripToolsCalibrationTtText 
         {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "Set calibration coefficients";
                    case Language.Bulgarian:
                       return "Задава калибровъчните коефициенти";
                    default:
                       return "Set calibration coefficients";
                }
            }
        }

        /// <summary>
        /// All three branches return the same literal, because the abbreviation is left
        /// untranslated in Bulgarian. Giving Bulgarian a different caption only needs its own
        /// branch changed.
        /// </summary>
        public static string MenuStripToolsPidText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "PID...";
                    case Language.Bulgarian:
                       return "PID...";
                    default:
                       return "PID...";
                }
            }
        }

        /// <summary>
        /// Description of the PID command. The abbreviation PID stays in Latin letters inside the
        /// Bulgarian sentence as well.
        /// </summary>
        public static string MenuStripToolsPidTtText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                       return "Set PID coefficients";
                    case Language.Bulgarian:
                       return "Задава PID коефициентите";
                    default:
                       return "Set PID coefficients";
                }
            }
        }

        /// <summary>
        /// Top-level Settings caption. Its ampersand gives S in English and Н in Bulgarian as the
        /// access letter.
        /// </summary>
        public static string MenuStripSettingsText 
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "&Settings";
                      case Language.Bulgarian:
                        return "&Настройки";
                     default:
                        return "&Settings";
                 }
             }
        }

        /// <summary>
        /// Submenu caption with no ampersand, so unlike the top-level captions it gets no access
        /// letter from this text.
        /// </summary>
        public static string MenuStripSettingsLanguageText 
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "Language";
                   case Language.Bulgarian:
                       return "Език";
                    default:
                       return "Language";
                }
            }
        }

        /// <summary>
        /// Top-level Help caption, with H and П as access letters.
        /// </summary>
        public static string MenuStripHelpText 
        {
             get
             {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "&Help";
                    case Language.Bulgarian:
                       return "&Помощ";
                    default:
                       return "&Help";
                }
            }
        }

        /// <summary>
        /// Caption for the user manual entry. The Bulgarian text is a longer phrase than the
        /// English one, which can widen the menu when Bulgarian is selected.
        /// </summary>
        public static string MenuStripHelpUserManualText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "User Manual";
                    case Language.Bulgarian:
                       return "Ръководство за експлоатация";
                    default:
                       return "User Manual";
                }
            }
        }

        /// <summary>
        /// Puts AppMainForm.AppName unchanged into both languages and reads it on every access. For
        /// example, if AppName were "Demo", English gives "About Demo..." and Bulgarian gives
        /// "Относно Demo...". A null AppName concatenates as an empty string, which gives "About
        /// ...".
        /// </summary>
        public static string MenuStripHelpAboutText
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                       return "About "+AppMainForm.AppName + "...";
                    case Language.Bulgarian:
                       return "Относно "+AppMainForm.AppName + "...";
                    default:
                       return "About "+AppMainForm.AppName + "...";
                }
            }
        }

        #endregion Form + Menu + Status

        #region CalibrationBox

        /// <summary>
        /// Title for the calibration box. It returns the same words as the calibration menu
        /// caption, but without the ellipsis.
        /// </summary>
        public static string CalibrationBoxText
        {
            get 
            { 
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Calibration";
                    case Language.Bulgarian:
                        return "Калибриране";
                    default:
                        return "Calibration";
                }
            }
        }

        /// <summary>
        /// Caption for the calibration matrix. Only the label lives here; the size and layout of
        /// the matrix are decided wherever the caption is placed.
        /// </summary>
        public static string CalibrationBoxMatrixText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Calibration Matrix";
                    case Language.Bulgarian:
                        return "Калибрационна матрица";
                    default:
                        return "Calibration Matrix";
                }
            }
        }

        /// <summary>
        /// Caption for the bias vector, the second group of calibration coefficients next to the
        /// matrix.
        /// </summary>
        public static string CalibrationBoxBiasText
        {
            get 
            { 
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Bias Vector";
                    case Language.Bulgarian:
                        return "Вектор на отклонение";
                    default:
                        return "Bias Vector";
                }
            }
        }

        /// <summary>
        /// Field label ending in a colon. It is word for word the same as PidBoxLabelWriteText in
        /// both languages, but the two are separate literals.
        /// </summary>
        public static string CalibrationBoxLabelWriteText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Write to EEPROM:";
                    case Language.Bulgarian:
                        return "Запис в EEPROM:";
                    default:
                        return "Write to EEPROM:";
                }
            }
        }

        /// <summary>
        /// Read button caption. PidBoxButtonReadText returns an identical copy.
        /// </summary>
        public static string CalibrationBoxButtonReadText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Read";
                    case Language.Bulgarian:
                        return "Прочети";
                    default:
                        return "Read";
                }
            }
        }

        /// <summary>
        /// Write button caption. PidBoxButtonWriteText returns an identical copy.
        /// </summary>
        public static string CalibrationBoxButtonWriteText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Write";
                    case Language.Bulgarian:
                        return "Запиши";
                    default:
                        return "Write";
                }
            }
        }

        /// <summary>
        /// Success message after coefficients have been written. It names calibration coefficients,
        /// whereas the PID version names PID coefficients.
        /// </summary>
        public static string CalibrationBoxWriteOkText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Calibration coefficients successfully written!";
                    case Language.Bulgarian:
                        return "Калибровъчните коефициенти са записани успешно!";
                    default:
                        return "Calibration coefficients successfully written!";
                }
            }
        }

        /// <summary>
        /// Failure message with no detail about the cause. It is identical in both languages to
        /// PidBoxWriteFailText, and the two boxes do not share a literal.
        /// </summary>
        public static string CalibrationBoxWriteFailText
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "There is a problem while writing!";
                    case Language.Bulgarian:
                        return "Възникна проблем при записа!";
                    default:
                        return "There is a problem while writing!";
                }
            }
        }

        /// <summary>
        /// Confirmation question shown before writing, worded for a yes-or-no answer.
        /// PidBoxEepromText holds an identical copy, so a wording change has to be made in both
        /// properties.
        /// </summary>
        public static string CalibrationBoxEepromText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Values will by written to the device EEPROM. Are you sure?";
                    case Language.Bulgarian:
                        return "Стойностите ще бъдат записани в EEPROM паметта. Искате ли да продължите?";
                    default:
                        return "Values will by written to the device EEPROM. Are you sure?";
                }
            }
        }

        #endregion CalibrationBox

        #region PidBox

        /// <summary>
        /// Group caption for the PID coefficient fields.
        /// </summary>
        public static string PidBoxCoefficientsText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Coefficients";
                    case Language.Bulgarian:
                        return "Коефициенти";
                    default:
                        return "Coefficients";
                }
            }
        }

        /// <summary>
        /// Label for the temperature set point. The symbols in parentheses stay in Latin letters in
        /// Bulgarian, so SP, Kp and Ki look the same in both languages.
        /// </summary>
        public static string PidBoxSpText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Temperature set point (SP):";
                    case Language.Bulgarian:
                        return "Температурна стойност (SP):";
                    default:
                        return "Temperature set point (SP):";
                }
            }
        }

        /// <summary>
        /// Label for the proportional coefficient. It ends in a colon and follows the same
        /// symbol-in-parentheses form as the set point label.
        /// </summary>
        public static string PidBoxKpText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Proportional coefficient (Kp):";
                    case Language.Bulgarian:
                        return "Пропорционален коефициент (Kp):";
                    default:
                        return "Proportional coefficient (Kp):";
                }
            }
        }

        /// <summary>
        /// Label for the integral coefficient, in the same form as the proportional label.
        /// </summary>
        public static string PidBoxKiText 
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Integral coefficient (Ki):";
                    case Language.Bulgarian:
                        return "Интегрален коефициент (Ki):";
                    default:
                        return "Integral coefficient (Ki):";
                }
            }
        }

        /// <summary>
        /// Duplicate of CalibrationBoxLabelWriteText, kept as its own literal for the PID box.
        /// </summary>
        public static string PidBoxLabelWriteText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Write to EEPROM:";
                    case Language.Bulgarian:
                        return "Запис в EEPROM:";
                    default:
                        return "Write to EEPROM:";
                }
            }
        }

        /// <summary>
        /// Same Read caption as the calibration box.
        /// </summary>
        public static string PidBoxButtonReadText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Read";
                    case Language.Bulgarian:
                        return "Прочети";
                    default:
                        return "Read";
                }
            }
        }

        /// <summary>
        /// Same Write caption as the calibration box.
        /// </summary>
        public static string PidBoxButtonWriteText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Write";
                    case Language.Bulgarian:
                        return "Запиши";
                    default:
                        return "Write";
                }
            }
        }

        /// <summary>
        /// Success message naming PID coefficients. Its failure counterpart below does not name the
        /// coefficients.
        /// </summary>
        public static string PidBoxWriteOkText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "PID coefficients successfully written!";
                    case Language.Bulgarian:
                        return "PID коефициентите са записани успешно!";
                    default:
                        return "PID coefficients successfully written!";
                }
            }
        }

        /// <summary>
        /// Identical to CalibrationBoxWriteFailText in both languages.
        /// </summary>
        public static string PidBoxWriteFailText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "There is a problem while writing!";
                    case Language.Bulgarian:
                        return "Възникна проблем при записа!";
                    default:
                        return "There is a problem while writing!";
                }
            }
        }

        /// <summary>
        /// Identical to CalibrationBoxEepromText. Both confirmation texts have to be edited
        /// together to stay the same.
        /// </summary>
        public static string PidBoxEepromText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Values will by written to the device EEPROM. Are you sure?";
                    case Language.Bulgarian:
                        return "Стойностите ще бъдат записани в EEPROM паметта. Искате ли да продължите?";
                    default:
                        return "Values will by written to the device EEPROM. Are you sure?";
                }
            }
        }

        #endregion PidBox

        #region AboutBox

        /// <summary>
        /// Same splice as MenuStripHelpAboutText but without the ellipsis. With AppName "Demo",
        /// this title reads "About Demo", whereas the menu caption reads "About Demo...".
        /// </summary>
        public static string AboutBoxText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "About "+AppMainForm.AppName;
                    case Language.Bulgarian:
                        return "Относно "+AppMainForm.AppName;
                    default:
                        return "About "+AppMainForm.AppName;
                }
            }
        }

        /// <summary>
        /// Label placed before a version value. The value itself is not produced here.
        /// </summary>
        public static string AboutBoxVersionText 
        {
            get 
            { 
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Version";
                    case Language.Bulgarian:
                        return "Версия";
                    default:
                        return "Version";
                }
            }
        }

        /// <summary>
        /// Name of the holder, with separate English and Bulgarian forms. StatusBarLogoTtText
        /// returns the same pair, so a change has to be made in both properties.
        /// </summary>
        public static string AboutBoxCopyrightText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Contoso Instruments Inc.";
                    case Language.Bulgarian:
                        return "Контосо Инструментс АД";
                    default:
                        return "Contoso Instruments Inc.";
                }
            }
        }

        /// <summary>
        /// Label for the device identifier. The identifier value comes from elsewhere; this
        /// property only supplies the caption.
        /// </summary>
        public static string AboutBoxIdText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Device ID";
                    case Language.Bulgarian:
                        return "Сериен ID";
                    default:
                        return "Device ID";
                }
            }
        }

        #endregion AboutBox

        #region Panel + Graphics

        /// <summary>
        /// The text names the F9 key, but the key binding is not set by this property. If the
        /// binding changes, the literal in all three branches has to change to match.
        /// </summary>
        public static string MainPanelCollapseMarkerMagneticTtText 
        {
             get 
             {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "Shows / hides Panel Control  (F9)";
                    case Language.Bulgarian:
                       return "Показва / скрива контролния панел  (F9)";
                    default:
                       return "Shows / hides Panel Control  (F9)";
                }
            }
        }

        /// <summary>
        /// Names the F10 key in the same way that the control panel text names F9. Only the wording
        /// refers to the key.
        /// </summary>
        public static string MainPanelCollapseMarkerTemperatureTtText 
        {
             get 
             {
                switch (AppMainForm.AppLanguage)
                {
                   case Language.English:
                       return "Shows / hides Panel Temperature  (F10)";
                    case Language.Bulgarian:
                       return "Показва / скрива температурния панел (F10)";
                    default:
                       return "Shows / hides Panel Temperature  (F10)";
                }
            }
        }

        /// <summary>
        /// Ten time-axis captions, selected by position. The unit goes from seconds at indexes 0
        /// and 1, to minutes at 2 through 5, to hours at 6 through 9. For example, index 4 gives
        /// "Time,  min" or "Време,  min". Every branch has to keep exactly ten entries in the same
        /// unit order, or an index valid in one language would show the wrong unit, or fail, in
        /// another.
        /// </summary>
        public static string[] PanelGraphicsXaxisText
        {
            get
            {
                // Reads the language into a local once before switching, which behaves the same as
                // the direct switch used by the other properties.
                Language lang = AppMainForm.AppLanguage;

                switch(lang)
                {
                    case Language.English:
                        // A new array is allocated on every read. A caller can change its copy
                        // without affecting anyone else, and each repeated read creates another
                        // array.
                        return new string[] { "Time,  s", "Time,  s", "Time,  min", "Time,  min", "Time,  min",
                                                    "Time,  min", "Time,  h", "Time,  h", "Time,  h", "Time,  h"};
                    case Language.Bulgarian:
                        // Only the word for time is translated. The unit symbols s, min and h stay
                        // in Latin letters, so the units line up with the English array position
                        // by position.
                        return new string[] { "Време,  s", "Време,  s", "Време,  min", "Време,  min", "Време,  min",
                                                    "Време,  min", "Време,  h", "Време,  h", "Време,  h", "Време,  h" };
                    default:
                        return new string[] { "Time,  s", "Time,  s", "Time,  min", "Time,  min", "Time,  min",
                                                    "Time,  min", "Time,  h", "Time,  h", "Time,  h", "Time,  h"};
                }
            }
        }

        /// <summary>
        /// Caption for the magnetic axis of the chart.
        /// </summary>
        public static string PanelGraphicsYaxisText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        // The verbatim literals "n" and "T" concatenate to nT, so the English
                        // result is "Magnetic Intensity,  nT". The two spaces after the comma
                        // match the other axis captions.
                        return "Magnetic Intensity,  " + @"n" + @"T";
                    case Language.Bulgarian:
                        return "Магнитен интензитет,  " + @"n" + @"T";
                    default:
                        return "Magnetic Intensity,  " + @"n" + @"T";
                }
            }
        }

        public static string PanelGraphicsTimeText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Time";
                    case Language.Bulgarian:
                        return "Време";
                    default:
                        return "Time";
                }
            }
        }

        /// <summary>
        /// The unit is written with the degree sign. The file's encoding has to preserve that
        /// character, as it has to preserve the Cyrillic literals throughout.
        /// </summary>
        public static string PanelTemperatureYaxisText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Temperature,  °C";
                    case Language.Bulgarian:
                        return "Температура,  °C";
                    default:
                        return "Temperature,  °C";
                }
            }
        }
        
        /// <summary>
        /// Returns the same holder name as AboutBoxCopyrightText, as a separate literal.
        /// </summary>
        public static string StatusBarLogoTtText 
        {
             get 
             {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Contoso Instruments Inc.";
                    case Language.Bulgarian:
                        return "Контосо Инструментс АД";
                    default:
                        return "Contoso Instruments Inc.";
                }
            }
        }

        /// <summary>
        /// Names F1 as the help key, as PanelControlHelpTtText does. Both literals have to change
        /// together if the key changes.
        /// </summary>
        public static string StatusBarHelpText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Press F1 for help.";
                    case Language.Bulgarian:
                        return "За помощ натиснете F1.";
                    default:
                        return "Press F1 for help.";
                }
            }
        }

        /// <summary>
        /// One of four measurement status messages: running, finished, failed and saved. Which one
        /// is shown at a given moment is decided by the caller, not here.
        /// </summary>
        public static string StatusBarStartText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Measurement running...";
                    case Language.Bulgarian:
                        return "Измерване...";
                    default:
                        return "Measurement running...";
                }
            }
        }

        /// <summary>
        /// Status message for a measurement that has ended.
        /// </summary>
        public static string StatusBarStopText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Measurement finished.";
                    case Language.Bulgarian:
                        return "Измерването е преустановено.";
                    default:
                        return "Measurement finished.";
                }
            }
        }

        /// <summary>
        /// Status message for a failed measurement. It carries no detail about the cause.
        /// </summary>
        public static string StatusBarFailText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Measurement failed.";
                    case Language.Bulgarian:
                        return "Грешка при измерването.";
                    default:
                        return "Measurement failed.";
                }   
            }
        }

        /// <summary>
        /// Status message shown once a measurement has been stored.
        /// </summary>
        public static string StatusBarSaveText
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Measurement saved.";
                    case Language.Bulgarian:
                        return "Измерването е записано.";
                    default:
                        return "Measurement saved.";
                }
            }
        }

        #endregion Panel + Graphics

        #region TablessPanel

        /// <summary>
        /// Group caption for the mode choices below.
        /// </summary>
        public static string PanelControlModeText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Mode";
                    case Language.Bulgarian:
                        return "Режим";
                    default:
                        return "Mode";
                }
            }
        }

        /// <summary>
        /// The first of three mode captions: Normal, Calibration and Offset. The set of modes and
        /// their order come from wherever these captions are placed.
        /// </summary>
        public static string PanelControlModeNormalText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Normal";
                    case Language.Bulgarian:
                        return "Нормален";
                    default:
                        return "Normal";
                }
            }
        }

        /// <summary>
        /// Same words as CalibrationBoxText, returned by a separate literal.
        /// </summary>
        public static string PanelControlModeCalibrationText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Calibration";
                    case Language.Bulgarian:
                        return "Калибриране";
                    default:
                        return "Calibration";
                }
            }
        }

        /// <summary>
        /// Offset mode caption. The Bulgarian text is a transliteration of the English word.
        /// </summary>
        public static string PanelControlModeOffsetText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Offset";
                    case Language.Bulgarian:
                        return "Офсет";
                    default:
                        return "Offset";
                }
            }
        }

        /// <summary>
        /// Group caption for the acquisition choices. The Bulgarian word used here is also the one
        /// used for measurement elsewhere in this class.
        /// </summary>
        public static string PanelControlAcquisitionText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Acquisition";
                    case Language.Bulgarian:
                        return "Измерване";
                    default:
                        return "Acquisition";
                }
            }
        }

        /// <summary>
        /// The Bulgarian caption is an abbreviation ending in a period, unlike the full English
        /// word. Spelling it out would make the text longer wherever it is placed.
        /// </summary>
        public static string PanelControlAcquisitionContinuousText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Continuous";
                    case Language.Bulgarian:
                        return "Непрекъсн.";
                    default:
                        return "Continuous";
                }
            }
        }

        /// <summary>
        /// Caption for single acquisition, the counterpart to the continuous option above.
        /// </summary>
        public static string PanelControlAcquisitionSingleText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Single";
                    case Language.Bulgarian:
                        return "Единично";
                    default:
                        return "Single";
                }
            }
        }

        /// <summary>
        /// Group caption for the range settings that follow.
        /// </summary>
        public static string PanelControlRangesText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Ranges";
                    case Language.Bulgarian:
                        return "Обхвати";
                    default:
                        return "Ranges";
                }
            }
        }

        /// <summary>
        /// The English label says sampling period, while the Bulgarian label has only the word for
        /// period. Both end in a colon as field labels.
        /// </summary>
        public static string PanelControlRangesPeriodText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Sampling period:";
                    case Language.Bulgarian:
                        return "Период:";
                    default:
                        return "Sampling period:";
                }
            }
        }

        /// <summary>
        /// Field label for magnitude within the ranges group.
        /// </summary>
        public static string PanelControlRangesMagnitudeText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Magnitude:";
                    case Language.Bulgarian:
                        return "Големина:";
                    default:
                        return "Magnitude:";
                }
            }
        }

        /// <summary>
        /// Group caption for the values area.
        /// </summary>
        public static string PanelControlValuesText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Values";
                    case Language.Bulgarian:
                        return "Стойности";
                    default:
                        return "Values";
                }
            }
        }

        /// <summary>
        /// Group caption for the save settings. Its two labels follow.
        /// </summary>
        public static string PanelControlSaveText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Save";
                    case Language.Bulgarian:
                        return "Запис";
                    default:
                        return "Save";
                }
            }
        }

        /// <summary>
        /// Label for the number of points written at once. This property only supplies the label;
        /// nothing here checks the number.
        /// </summary>
        public static string PanelControlPointsText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Points to save at once:";
                    case Language.Bulgarian:
                        return "Точки за запис наведнъж:";
                    default:
                        return "Points to save at once:";
                }
            }
        }

        /// <summary>
        /// Label for the directory that measurements are saved to. This property supplies only the
        /// caption, not the path.
        /// </summary>
        public static string PanelControlPathText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Save directory path:";
                    case Language.Bulgarian:
                        return "Път към папка запис:";
                    default:
                        return "Save directory path:";
                }
            }
        }

        /// <summary>
        /// Start and Stop are separate captions. The combined text below names both actions
        /// together with the Space key.
        /// </summary>
        public static string PanelControlButtonStartText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Start";
                    case Language.Bulgarian:
                        return "Старт";
                    default:
                        return "Start";
                }
            }
        }

        /// <summary>
        /// Stop caption, the counterpart of the Start caption above.
        /// </summary>
        public static string PanelControlButtonStopText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Stop";
                    case Language.Bulgarian:
                        return "Стоп";
                    default:
                        return "Stop";
                }
            }
        }

        /// <summary>
        /// Names the Space key for starting and stopping. As with the function keys, the binding
        /// itself is not set here.
        /// </summary>
        public static string PanelControlButtonStartStopTtText 
        {
            get 
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Start / Stop measurement (Space)";
                    case Language.Bulgarian:
                        return "Старт / Стоп измерване (Space)";
                    default:
                        return "Start / Stop measurement (Space)";
                }
            }
        }

        /// <summary>
        /// Help text naming F1. It has to stay in step with StatusBarHelpText, which names the same
        /// key.
        /// </summary>
        public static string PanelControlHelpTtText
        {
            get
            {
                switch (AppMainForm.AppLanguage)
                {
                    case Language.English:
                        return "Help (F1)";
                    case Language.Bulgarian:
                        return "Помощ (F1)";
                    default:
                        return "Help (F1)";
                }
            }
        }

        #endregion TablessPanel
    }
}
