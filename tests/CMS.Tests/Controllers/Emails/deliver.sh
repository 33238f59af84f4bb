# Delivery command of Debian's msmtpd (package msmtp-mta) for the e-mail test: msmtpd pipes each
# mail it takes to "sh deliver.sh <folder>" followed by the envelope recipients; the mail is written
# into the folder as a file, headed by an X-Envelope-To line naming them.
folder=$1
shift
{ echo "X-Envelope-To: $*"; cat; } > "$folder/$(date +%s%N).eml"
